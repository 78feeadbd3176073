/*
 * Builds a list of language dictionary paths and two parallel arrays of model names and model
 * types read from resources, then exposes them through copy-out getters and lookups. The
 * constructor calls InitializeComponent before FindResource so the control's resources are loaded.
 * Callers size their arrays from getLanguageCount or getModelCount before calling the ref getters,
 * which fill those arrays but do not allocate them.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Markup;
using System.IO;


namespace TalneDor
{
    public partial class UserControl1 : UserControl
    {
        String[] language;
        string[] filelist;
        int filelistCount;
        int count;

        int md_count;

        string[] modelInfo;
        string[] modelType;

        string[] modelList;
        int modelCount;

        public UserControl1()
        {
            InitializeComponent();
            if (language == null)
            {
                try
                {
                    // If listing the Language folder fails for any reason, only the built-in
                    // English entry remains, so count becomes 1.
                    filelist = Directory.GetFiles("Language");
                    filelistCount = filelist.Length;
                }
                catch (System.Exception)
                {
                    filelistCount = 0;
                }
 
                language = new String[filelistCount + 1];
                // Slot 0 always holds the English dictionary path. With three files in Language
                // the array has four entries, and a file with that same path is listed twice.
                language[0] = "Language\\ResourcesDictionary_en.xaml";
                for (int i = 0; i < filelistCount; i++)
                {
                    language[i + 1] = filelist[i];
                }
                                
                count = language.Length;
            }

            if (modelInfo == null)
            {
                // Model_Count must be a boxed int resource. Keys are numbered from 1, so a count
                // of 3 reads STR_BB_MODEL_1 to STR_BB_MODEL_3, and FindResource throws if any key
                // is absent.
                md_count = (int)this.FindResource("Model_Count");
                modelInfo = new String[md_count];
                for (int i = 0; i < md_count; i++)
                {
                    String resKey = string.Format("STR_BB_MODEL_{0}", i + 1);                                        
                    modelInfo[i] = (String)this.FindResource(resKey); 
                }

                modelType = new String[md_count];
                for (int i = 0; i < md_count; i++)
                {
                    String resKey = string.Format("STR_BB_MODEL_Type_{0}", i + 1);                    
                    modelType[i] = (String)this.FindResource(resKey); 
                }
            }
           
        }

       

       public int getLanguageCount()
       {
           return count;
       }
       
       /// <summary>
       /// lan must already have at least count slots, because the array is filled in place.
       /// </summary>
       public void getLanguage(ref String[] lan)
       {
           for (int i =0; i < count; i++)
           {
               lan[i] = language[i]; 
           }
       }

       public int getModelCount()
       {
           return md_count;
       }

       public void getModelName(ref String[] mName)
       {
           for (int i = 0; i < md_count; i++)
           {
               mName[i] = modelInfo[i];
           }
       }

       public void getModelType(ref String[] mType)
       {
           for (int i = 0; i < md_count; i++)
           {
               mType[i] = modelType[i];
           }
       }

       /// <summary>
       /// Any type not matched below maps to 0, and "2_A10" gives 2. An idx outside 0 to md_count-1
       /// throws.
       /// </summary>
       public int getModelTypeIdx(int idx)
       {
           int mTIdx = 0;

           if (modelType[idx].CompareTo("2_HD") == 0)
           {
               mTIdx = 1;
           }
           else if (modelType[idx].CompareTo("2_A10") == 0)
           {
               mTIdx = 2;
           }
           else if (modelType[idx].CompareTo("2_WBE60") == 0)
           {
               mTIdx = 3;
           }
           else if (modelType[idx].CompareTo("2_SD_TB") == 0)
           {
               mTIdx = 4;
           }
           else if (modelType[idx].CompareTo("2_WBE71") == 0)
           {
               mTIdx = 5;
           }

           return mTIdx;
       }

       public String getModelName(int idx)
       {
           return modelInfo[idx];
       }

       /// <summary>
       /// Returns the type at the first index whose name compares equal, or an empty string when
       /// none does.
       /// </summary>
       public String inModelNameOutType(String modelName)
       {
           String outModelType = "";
           for (int i = 0; i < md_count; i++)
           {
               if (modelInfo[i].CompareTo(modelName) == 0)
               {
                   outModelType = modelType[i];
                   break;
               }
           }
           return outModelType;
       }

        
    }
}
