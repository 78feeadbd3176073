/*
 * Edits a binary device configuration file, config.dat, through a WPF settings window. On load the
 * window allocates the settings struct, then either applies built-in defaults or reads the file
 * field by field and checks its leading checksum; a file that fails is renamed to config_back.dat
 * and defaults are used instead. The settings struct is the shared state: SetConfigValue_WBE60
 * copies it into the controls, and the combo, slider and range-slider handlers copy user choices
 * back into it. Saving writes the same fields in the same order with a zero checksum, then MakeCRC
 * rereads the body and patches the first four bytes with MakeCrc's result. The static cfgFileName
 * and MainWindow.cfgFileExist decide where the file lives and whether it is read at all.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Lorvotro.BlackBox{
    /// <summary>
    /// ConfigurationWindowWBE60.xaml의 상호 작용 논리
    /// </summary>
    public partial class ConfigurationWindowWBE60 : Window{

        /// <summary>
        /// Number of uint padding words that follow the named settings in the file; load and save
        /// both loop this many times, so changing it shifts the layout and the range the checksum
        /// covers.
        /// </summary>
        private static int MAX_STRUCT_PAD_CNT = 1941;
        /// <summary>
        /// Count of per-camera blocks stored in the file; every block is read and written, each 40
        /// bytes (four uints, three ints, three padding uints), though only block 0 is edited by
        /// the sliders.
        /// </summary>
        private static int MAXCAMERA_COUNT = 5;


        /// <summary>
        /// Shown in the heading as "Setup [name]"; the constructor sets the label while this still
        /// holds its empty initializer, so a value assigned after construction appears when Loaded
        /// runs.
        /// </summary>
        public string cur_Model_Name = "";
        /// <summary>
        /// Either a full path ending in config.dat or a folder ending in a backslash; every file
        /// routine appends config.dat in the second case. Being static, it is shared with the
        /// caller, and it is rewritten to the folder when a damaged file is moved aside.
        /// </summary>
        public static string cfgFileName = "";

        /// <summary>
        /// Set from nManualEventRatio, nParkEventRatio and nAutoEventRatio respectively once those
        /// fields have been read from the file.
        /// </summary>
        public int nMoviePre;
        public int nMotionPre;
        public int nEventPre;

        /// <summary>
        /// Bytes found after the fixed-size settings block; they are read on load and written back
        /// after the padding on save, so a longer file keeps its tail.
        /// </summary>
        public byte[] cfg_extra;
        /// <summary>
        /// Set when the opened file is larger than the struct size; it decides whether
        /// MakeConfigFile appends cfg_extra.
        /// </summary>
        public bool isExtraData;

        /// <summary>
        /// Working copy of every setting. ConfigInit_WBE60 must allocate its arrays before any
        /// default, load or UI code runs, because those methods index MODEL_NAME, PAD and
        /// camera_config directly.
        /// </summary>
        private WBE60_UI_CONFIG_INFO cfg_info;

        /// <summary>
        /// Sets the heading early and defers all file and control setup to Loaded, by which time
        /// resources are available and the caller has had a chance to set cur_Model_Name and
        /// cfgFileName.
        /// </summary>
        public ConfigurationWindowWBE60(){
            InitializeComponent();

            WBE60configStringInit();

            this.Loaded += ConfigurationWindowWBE60_Loaded;
        }

        /// <summary>
        /// Lookup table read only by MakeCrc; each entry is picked by the low byte of the running
        /// value xor the next data byte. Its contents define the checksum stored in config.dat, so
        /// any edit here makes every existing file fail validation.
        /// </summary>
        static uint[] crc32tab = new uint[] {
	        0x00000000, 0x90910101, 0x91210201, 0x01B00300,
	        0x92410401, 0x02D00500, 0x03600600, 0x93F10701,
	        0x94810801, 0x04100900, 0x05A00A00, 0x95310B01,
	        0x06C00C00, 0x96510D01, 0x97E10E01, 0x07700F00,
	        0x99011001, 0x09901100, 0x08201200, 0x98B11301,
	        0x0B401400, 0x9BD11501, 0x9A611601, 0x0AF01700,
	        0x0D801800, 0x9D111901, 0x9CA11A01, 0x0C301B00,
	        0x9FC11C01, 0x0F501D00, 0x0EE01E00, 0x9E711F01,
	        0x82012001, 0x12902100, 0x13202200, 0x83B12301,
	        0x10402400, 0x80D12501, 0x81612601, 0x11F02700,
	        0x16802800, 0x86112901, 0x87A12A01, 0x17302B00,
	        0x84C12C01, 0x14502D00, 0x15E02E00, 0x85712F01,
	        0x1B003000, 0x8B913101, 0x8A213201, 0x1AB03300,
	        0x89413401, 0x19D03500, 0x18603600, 0x88F13701,
	        0x8F813801, 0x1F103900, 0x1EA03A00, 0x8E313B01,
	        0x1DC03C00, 0x8D513D01, 0x8CE13E01, 0x1C703F00,
	        0xB4014001, 0x24904100, 0x25204200, 0xB5B14301,
	        0x26404400, 0xB6D14501, 0xB7614601, 0x27F04700,
	        0x20804800, 0xB0114901, 0xB1A14A01, 0x21304B00,
	        0xB2C14C01, 0x22504D00, 0x23E04E00, 0xB3714F01,
	        0x2D005000, 0xBD915101, 0xBC215201, 0x2CB05300,
	        0xBF415401, 0x2FD05500, 0x2E605600, 0xBEF15701,
	        0xB9815801, 0x29105900, 0x28A05A00, 0xB8315B01,
	        0x2BC05C00, 0xBB515D01, 0xBAE15E01, 0x2A705F00,
	        0x36006000, 0xA6916101, 0xA7216201, 0x37B06300,
	        0xA4416401, 0x34D06500, 0x35606600, 0xA5F16701,
	        0xA2816801, 0x32106900, 0x33A06A00, 0xA3316B01,
	        0x30C06C00, 0xA0516D01, 0xA1E16E01, 0x31706F00,
	        0xAF017001, 0x3F907100, 0x3E207200, 0xAEB17301,
	        0x3D407400, 0xADD17501, 0xAC617601, 0x3CF07700,
	        0x3B807800, 0xAB117901, 0xAAA17A01, 0x3A307B00,
	        0xA9C17C01, 0x39507D00, 0x38E07E00, 0xA8717F01,
	        0xD8018001, 0x48908100, 0x49208200, 0xD9B18301,
	        0x4A408400, 0xDAD18501, 0xDB618601, 0x4BF08700,
	        0x4C808800, 0xDC118901, 0xDDA18A01, 0x4D308B00,
	        0xDEC18C01, 0x4E508D00, 0x4FE08E00, 0xDF718F01,
	        0x41009000, 0xD1919101, 0xD0219201, 0x40B09300,
	        0xD3419401, 0x43D09500, 0x42609600, 0xD2F19701,
	        0xD5819801, 0x45109900, 0x44A09A00, 0xD4319B01,
	        0x47C09C00, 0xD7519D01, 0xD6E19E01, 0x46709F00,
	        0x5A00A000, 0xCA91A101, 0xCB21A201, 0x5BB0A300,
	        0xC841A401, 0x58D0A500, 0x5960A600, 0xC9F1A701,
	        0xCE81A801, 0x5E10A900, 0x5FA0AA00, 0xCF31AB01,
	        0x5CC0AC00, 0xCC51AD01, 0xCDE1AE01, 0x5D70AF00,
	        0xC301B001, 0x5390B100, 0x5220B200, 0xC2B1B301,
	        0x5140B400, 0xC1D1B501, 0xC061B601, 0x50F0B700,
	        0x5780B800, 0xC711B901, 0xC6A1BA01, 0x5630BB00,
	        0xC5C1BC01, 0x5550BD00, 0x54E0BE00, 0xC471BF01,
	        0x6C00C000, 0xFC91C101, 0xFD21C201, 0x6DB0C300,
	        0xFE41C401, 0x6ED0C500, 0x6F60C600, 0xFFF1C701,
	        0xF881C801, 0x6810C900, 0x69A0CA00, 0xF931CB01,
	        0x6AC0CC00, 0xFA51CD01, 0xFBE1CE01, 0x6B70CF00,
	        0xF501D001, 0x6590D100, 0x6420D200, 0xF4B1D301,
	        0x6740D400, 0xF7D1D501, 0xF661D601, 0x66F0D700,
	        0x6180D800, 0xF111D901, 0xF0A1DA01, 0x6030DB00,
	        0xF3C1DC01, 0x6350DD00, 0x62E0DE00, 0xF271DF01,
	        0xEE01E001, 0x7E90E100, 0x7F20E200, 0xEFB1E301,
	        0x7C40E400, 0xECD1E501, 0xED61E601, 0x7DF0E700,
	        0x7A80E800, 0xEA11E901, 0xEBA1EA01, 0x7B30EB00,
	        0xE8C1EC01, 0x7850ED00, 0x79E0EE00, 0xE971EF01,
	        0x7700F000, 0xE791F101, 0xE621F201, 0x76B0F300,
	        0xE541F401, 0x75D0F500, 0x7460F600, 0xE4F1F701,
	        0xE381F801, 0x7310F900, 0x72A0FA00, 0xE231FB01,
	        0x71C0FC00, 0xE151FD01, 0xE0E1FE01, 0x7070FF00 };



        /// <summary>
        /// Computes the checksum stored in the first four bytes of config.dat. Starting from 1,
        /// each byte shifts the running value right by 8 and xors in the table entry picked by
        /// (byte xor value) and 0xFF; there is no final inversion. With length 0 the result is 1.
        /// Callers pass the file body without its leading checksum word.
        /// </summary>
        public uint MakeCrc(byte[] byteCfg, int length)
        {
            uint result = 1;
            for (uint i = 0; i < length; i++)
            {
                byte to_compare = byteCfg[i];

                result = (result >> 8) ^ crc32tab[(to_compare ^ result) & 0xff];
            }
            return result;
        } 

        /// <summary>
        /// Builds the reflected CRC-32 table for polynomial 0xEDB88320 on every call, then runs the
        /// usual 0xFFFFFFFF start and final xor over the bytes. The checksum stored in config.dat
        /// is produced and checked by MakeCrc, not by this method.
        /// </summary>
        public uint Calc_CRC32(byte[] byteCfg, int length)
        {
            uint scale, bit;
            CRC32_DATA crc32_info;
            uint value = 0xffffffff;
            crc32_info.CRC = 0;
            crc32_info.CRC_32_Tbl = new uint[256];

            // Each of the 256 entries is the index shifted right eight times, xoring in the
            // polynomial whenever the bit shifted out is 1.
            for (scale = 0; scale < 256; scale++)
            {
                crc32_info.CRC = scale;

                for (bit = 0; bit < 8; bit++)
                {
                    if ((crc32_info.CRC & 0x00000001) != 0)
                    {
                        crc32_info.CRC = (crc32_info.CRC >> 1) ^
                                           0xEDB88320;
                    }
                    else
                    {
                        crc32_info.CRC = (crc32_info.CRC >> 1);
                    }
                }

                crc32_info.CRC_32_Tbl[scale] = crc32_info.CRC;
            }

            value = 0xffffffff;

            for (scale = 0; scale < length; scale++)
            {
                // Per byte: index the table with the low byte of value xor data, then combine with
                // value shifted right by 8.
                value = crc32_info.CRC_32_Tbl[(byteCfg[scale] ^ value) & 0xFF] ^ (value >> 8);
            }

            return value ^ 0xffffffff;
        }

        /// <summary>
        /// At construction cur_Model_Name still holds its empty initializer, so the label reads
        /// "Setup []" until Loaded sets it again.
        /// </summary>
        public void WBE60configStringInit()
        {
            lbModelname.Content = "Setup [" + cur_Model_Name + "]";
           
        }


        /// <summary>
        /// Positions the header image from resources, allocates the settings, then either applies
        /// defaults or loads the file, recovering from a damaged file by backing it up and using
        /// defaults. The information labels are filled last on every path.
        /// </summary>
        private void ConfigurationWindowWBE60_Loaded(object sender, RoutedEventArgs e)
        {
            lbModelname.Content = "Setup [" + cur_Model_Name + "]";


            // FindResource throws when a key is missing, and the unboxing cast requires each of
            // these four resources to be defined as a double.
            double left_c = (double)this.FindResource("top_bg_left");
            double right_c = (double)this.FindResource("top_bg_right");
            double top_c = (double)this.FindResource("top_bg_top");
            double bottom_c = (double)this.FindResource("top_bg_bottom");
            topBbg02.Margin = new Thickness()
            {
                Left = left_c,
                Top = top_c,
                Right = right_c,
                Bottom = bottom_c
            };

            // Allocation must come before both branches because the default and load routines
            // write into cfg_info's arrays.
            ConfigInit_WBE60();

            // cfgFileExist belongs to MainWindow; when it is false no file is read and the
            // controls show defaults until the user saves.
            if (MainWindow.cfgFileExist == false)
            {
                SetDefault_WBE60();
                SetDefaultVideo_WBE60();
                SetConfigValue_WBE60();
            }
            else
            {

                // The path is normalised the same way as in the file helpers: "E:\config.dat" and
                // "E:\" both open "E:\config.dat"; any other string is used unchanged.
                bool wbe60_file_check = LoadConfigFile_WBE60(cfgFileName.EndsWith("config.dat") ? cfgFileName :
                                                cfgFileName.EndsWith("\\") ? cfgFileName + "config.dat" :
                                                cfgFileName);

                // A false result covers a file shorter than the struct, an exception while
                // reading, and a checksum mismatch. In each case the file is kept as
                // config_back.dat beside it and the window falls back to defaults.
                if (wbe60_file_check == false)
                {  //손상된 파일 체크

                    String wbe60_folderPath = cfgFileName.EndsWith("\\") ? cfgFileName + "config.dat" : cfgFileName;

                    // The folder is everything before the last "config.dat"; for "E:\config.dat"
                    // this gives "E:\" and a backup path of "E:\config_back.dat".
                    int wbe60_directoryIdx = wbe60_folderPath.LastIndexOf("config.dat");

                    String wbe60_toRootPath = wbe60_folderPath.Substring(0, wbe60_directoryIdx);
                    String wbe60_toBackupPath = wbe60_toRootPath + "config_back.dat";

                    FileInfo old_wbe60_file = new FileInfo(wbe60_folderPath); //기존 손상파일 백업
                    FileInfo new_wbe60_file = new FileInfo(wbe60_toBackupPath); //백업파일 덮어쓰기 

                    if (old_wbe60_file.Exists)
                    {
                        // An older backup is deleted first because FileInfo.MoveTo throws when the
                        // target already exists; a failure of the move itself is ignored so the
                        // window still opens.
                        if (new_wbe60_file.Exists)
                        {
                            new_wbe60_file.Delete();
                        }
                        try
                        {
                            old_wbe60_file.MoveTo(wbe60_toBackupPath);
                        }
                        catch (Exception)
                        {

                        }
                    }

                    // Pointing cfgFileName at the folder and clearing cfgFileExist makes the next
                    // save create a fresh config.dat there. ConfigInit_WBE60 runs again to discard
                    // any fields the failed read had already filled.
                    cfgFileName = wbe60_toRootPath;
                    MainWindow.cfgFileExist = false;
                    ConfigInit_WBE60();
                    SetDefault_WBE60();
                    SetDefaultVideo_WBE60();
                    SetConfigValue_WBE60();
                }

            }

            // Runs on every path so the labels show either the loaded device info or the zeroed
            // fields of a fresh struct.
            WriteModelName_WBE60();

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Replaces cfg_info with a new struct, so every numeric field restarts at zero, and
        /// allocates the fixed-length arrays whose sizes match the loops in LoadConfigFile_WBE60
        /// and MakeConfigFile. MODEL_NAME must stay 32 bytes because MakeConfigFile writes exactly
        /// 32 of them.
        /// </summary>
        private void ConfigInit_WBE60()
        {
            cfg_info = new WBE60_UI_CONFIG_INFO();
            cfg_info.dev_info.MODEL_NAME = new byte[32];
            cfg_info.dev_info.PAD = new uint[5];

            cfg_info.camera_config = new WBE60_CAMERA_CONFIG[MAXCAMERA_COUNT];
            for (int i = 0; i < MAXCAMERA_COUNT; i++)
            {
                cfg_info.camera_config[i].PAD = new uint[3];
            }
            cfg_info.PAD = new uint[MAX_STRUCT_PAD_CNT];
        }

        /// <summary>
        /// Pushes cfg_info into the controls. Most combo indices equal the stored value; the
        /// exceptions below have inverse mappings in cbbBitrate_DropDownClosed, so the two methods
        /// must change together.
        /// </summary>
        private void SetConfigValue_WBE60()
        {

            // The name is NUL-padded ASCII; strlen2 trims the padding, so "ABC" followed by 29
            // zero bytes becomes "ABC".
            string coding = Encoding.ASCII.GetString(cfg_info.dev_info.MODEL_NAME);
            tbModelName.Text = coding.Substring(0, strlen2(coding));

            if (cfg_info.nStatus_UseEventMode == 0)
                cbbMode.SelectedIndex = 0;
            else
                cbbMode.SelectedIndex = 1;


            // Quality values run opposite to the list order: 2 selects item 0, 1 item 1, 0 item 2,
            // and any other value falls back to item 0.
            switch (cfg_info.nStatus_FrontCameraQuility)
            {
                case 2:
                    cbbBitrate.SelectedIndex = 0;
                    break;
                case 1:
                    cbbBitrate.SelectedIndex = 1;
                    break;
                case 0:
                    cbbBitrate.SelectedIndex = 2;
                    break;
                default:
                    cbbBitrate.SelectedIndex = 0;
                    break;

            }

            switch (cfg_info.nStatus_BackCameraQuility)
            {
                case 2:
                    cbbBitrate2ch.SelectedIndex = 0;
                    break;
                case 1:
                    cbbBitrate2ch.SelectedIndex = 1;
                    break;
                case 0:
                    cbbBitrate2ch.SelectedIndex = 2;
                    break;
                default:
                    cbbBitrate2ch.SelectedIndex=0;
                    break;
            }


            // Store time starts at 1 while the list starts at 0, so a stored 1 selects item 0.
            cbbRectTime.SelectedIndex = (int)cfg_info.nStatus_StoreTime - 1;
            cbbMotionSense.SelectedIndex = (int)cfg_info.nStatus_MotionSensitive;
            cbbSensor.SelectedIndex = (int)cfg_info.nStatus_ImpactSensitive_driving;
            cbbparkSensor.SelectedIndex = (int)cfg_info.nStatus_ImpactSensitive_parking;

            // Item 0 of each audio list means off; otherwise the item index is the volume, so
            // speaker on with volume 2 selects item 2. SetDefault_WBE60 does not touch the on/off
            // fields, so after ConfigInit_WBE60 they are zero and both lists show off.
            if (cfg_info.nStatus_Speaker_Onoff == 0)
                cbbAudioOutput.SelectedIndex = (int)cfg_info.nStatus_Speaker_Onoff;
            else
                cbbAudioOutput.SelectedIndex = (int)cfg_info.nStatus_Speaker_Volume;
            if (cfg_info.nStatus_Mic == 0)
                cbbAudioInput.SelectedIndex = (int)cfg_info.nStatus_Mic;
            else
                cbbAudioInput.SelectedIndex = (int)cfg_info.nStatus_Mic_Volume;

            cbbAutoParkingMode.SelectedIndex = (int)cfg_info.nStatus_AutoParkingMode;
            cbbScreenSave.SelectedIndex = (int)cfg_info.nScreenSaver;
            cbbtv.SelectedIndex = (int)cfg_info.nStatus_Tvout;
            cbbOSD.SelectedIndex = (int)cfg_info.nStatus_UseOSD;
            cbbLed.SelectedIndex = (int)cfg_info.nStatus_UseLED;
            cbbPower.SelectedIndex = (int)cfg_info.nStatus_Voltage;
            cbbCh.SelectedIndex = (int)cfg_info.nStatus_UseDualChannel;
            cbbUseAcc.SelectedIndex = (int)cfg_info.nUseAcc;

            // Setting a slider raises ValueChanged, which redraws the fill image and writes the
            // value back. WPF raises it only on an actual change, so a value of 0 on a slider
            // already at 0 gets its image collapsed here by hand.
            sliderBrightness.Value = cfg_info.camera_config[0].nBrightness;
            if (sliderBrightness.Value == 0)
            {
                imgBri.Margin = new Thickness(0, 3, imgBri.Width, 3);
            }


            sliderContrast.Value = cfg_info.camera_config[0].nContrast;
            if (sliderContrast.Value == 0)
            {
                imgCon.Margin = new Thickness(0, 3, imgCon.Width, 3);
            }


            sliderColor.Value = cfg_info.camera_config[0].nSharpness;
            if (sliderColor.Value == 0)
            {
                imgCol.Margin = new Thickness(0, 3, imgCol.Width, 3);
            }


            //Footage folder 비율 적용
            WBE60rangeSlider.SetSliderValue(cfg_info.nParkEventRatio, cfg_info.nAutoEventRatio);

            // The time-zone list is ordered so that item = 19 − nTimeZone; the default 9 selects
            // item 10, and 19 selects item 0.
            if (cfg_info.nTimeZone >= 0)
                cbbTimeZone.SelectedIndex = 19 - cfg_info.nTimeZone;
            else
                cbbTimeZone.SelectedIndex = 19 - cfg_info.nTimeZone;
        }

        /// <summary>
        /// Resets the settings this dialog edits; fields not assigned here keep their current
        /// values. It does not refresh the controls, so callers follow it with
        /// SetConfigValue_WBE60.
        /// </summary>
        private void SetDefault_WBE60()
        {
            cfg_info.nStatus_UseEventMode = 0;        // 0 : Auto Event   1 : Manual Event
            cfg_info.nStatus_FrontCameraQuility = 0;
            cfg_info.nStatus_BackCameraQuility = 0;
            cfg_info.nStatus_StoreTime = 1;
            cfg_info.nStatus_MotionSensitive = 3;
            cfg_info.nStatus_ImpactSensitive_parking = 3;
            cfg_info.nStatus_ImpactSensitive_driving = 3;
            cfg_info.nStatus_Speaker_Volume = 2;
            cfg_info.nStatus_Mic_Volume = 1;
            cfg_info.nStatus_Voltage = 5;
            cfg_info.nStatus_AutoParkingMode = 0;
            cfg_info.nScreenSaver = 2;
            cfg_info.nStatus_Tvout = 0;
            cfg_info.nStatus_UseOSD = 1;
            cfg_info.nStatus_UseLED = 1;
            cfg_info.nStatus_UseDualChannel = 1;
            cfg_info.nUseAcc = 0;
            cfg_info.nTimeZone = 9;
            cfg_info.nStatus_IsDST = 0;

            cfg_info.camera_config[0].nBrightness = 50;
            cfg_info.camera_config[0].nContrast = 50;
            cfg_info.camera_config[0].nSharpness = 50;

            // The three event ratios are percentages summing to 100; with park and auto at 20,
            // manual gets 60.
            cfg_info.nParkEventRatio = 20;
            cfg_info.nAutoEventRatio = 20;
            cfg_info.nManualEventRatio = 100 - cfg_info.nParkEventRatio - cfg_info.nAutoEventRatio;

        }

        /// <summary>
        /// Also moves the three sliders, which through slider_ValueChanged redraws their fill
        /// images; used by the video-default button as well as by the load paths.
        /// </summary>
        private void SetDefaultVideo_WBE60()
        {
            cfg_info.camera_config[0].nBrightness = 50;
            cfg_info.camera_config[0].nContrast = 50;
            cfg_info.camera_config[0].nSharpness = 50;

            sliderContrast.Value = cfg_info.camera_config[0].nContrast;
            sliderBrightness.Value = cfg_info.camera_config[0].nBrightness;
            sliderColor.Value = cfg_info.camera_config[0].nSharpness;
        }

        /// <summary>
        /// Fills the read-only information labels. The serial number has no source in cfg_info and
        /// always shows empty; the firmware version joins the three version words, so 1, 0 and 5
        /// give "1.0.5".
        /// </summary>
        private void WriteModelName_WBE60()
        {
            string model_name = "";
            string serial_number = "";
            string firmware_version = "";

            string coding = Encoding.ASCII.GetString(cfg_info.dev_info.MODEL_NAME);
            model_name = coding.Substring(0, strlen2(coding));

            firmware_version = firmware_version + cfg_info.dev_info.VERSION_MAJOR;
            firmware_version = firmware_version + "." + cfg_info.dev_info.VERSION_MINOR1;
            firmware_version = firmware_version + "." + cfg_info.dev_info.VERSION_MINOR2;

            tblModelName.Text = "Model Name : " + model_name;
            tblModelSerial.Text = "Serial Number : " + serial_number;
            tblModelVer.Text = "Firmware Ver. : " + firmware_version;

        }

        /// <summary>
        /// Counts every character that is not NUL anywhere in the string rather than stopping at
        /// the first one. For a name followed only by zero padding this equals the name's length,
        /// which is how callers use it with Substring.
        /// </summary>
        public int strlen2(string s)
        {
            int result = 0;
            foreach (char ss in s)
            {
                if (ss != 0x00) result++;
            }
            return result;
        }




        /// <summary>
        /// Reads config.dat field by field in the exact order MakeConfigFile writes them, verifies
        /// the leading checksum, and on success pushes the values into the controls. Returns false
        /// for a file shorter than Marshal.SizeOf(cfg_info), an exception while reading, or a
        /// checksum mismatch; cfg_info may then hold a partial read, which the caller discards.
        /// </summary>
        public bool LoadConfigFile_WBE60(string fileName)
        {
            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            long fileSize = fs.Length;
            int structSize = Marshal.SizeOf(cfg_info);


            // Everything beyond the struct size counts as trailing data; a file of exactly the
            // struct size gives extraSize 0, so this call does not set isExtraData.
            int extraSize = (int)fileSize - structSize;
            uint crc_read = 0;
            if (fileSize < structSize)
            {
                fs.Close();
                return false;
            }
            if (extraSize > 0)
            {
                cfg_extra = new byte[extraSize + 1];
                isExtraData = true;
            }


            BinaryReader br = new BinaryReader(fs);
            try
            {
                // The checksum word is read first but only compared at the end, after every field
                // has been consumed. With it included, the reads below total 8192 bytes: 4
                // checksum, 32 name, 32 version and padding, 200 camera, 160 settings, 7764
                // padding.
                crc_read = br.ReadUInt32();

                cfg_info.dev_info.MODEL_NAME = br.ReadBytes(32);
                cfg_info.dev_info.VERSION_MAJOR = br.ReadUInt32();
                cfg_info.dev_info.VERSION_MINOR1 = br.ReadUInt32();
                cfg_info.dev_info.VERSION_MINOR2 = br.ReadUInt32();

                for (int i = 0; i < 5; i++)
                {
                    cfg_info.dev_info.PAD[i] = br.ReadUInt32();
                }

                for (int i = 0; i < MAXCAMERA_COUNT; i++)
                {
                    cfg_info.camera_config[i].nVideoResolution = br.ReadUInt32();
                    cfg_info.camera_config[i].nVideoQuality = br.ReadUInt32();
                    cfg_info.camera_config[i].nVideoFrameRate = br.ReadUInt32();
                    cfg_info.camera_config[i].nCameraRotate = br.ReadUInt32();
                    cfg_info.camera_config[i].nBrightness = br.ReadInt32();
                    cfg_info.camera_config[i].nContrast = br.ReadInt32();
                    cfg_info.camera_config[i].nSharpness = br.ReadInt32();
                    for (int j = 0; j < 3; j++)
                    {
                        cfg_info.camera_config[i].PAD[j] = br.ReadUInt32();
                    }
                }

                cfg_info.nStatus_Parking = br.ReadUInt32();
                cfg_info.nStatus_Mic = br.ReadUInt32();
                cfg_info.nStatus_Pip = br.ReadUInt32();
                cfg_info.nStatus_Speaker_Onoff = br.ReadUInt32();
                cfg_info.nStatus_Voltage = br.ReadUInt32();
                cfg_info.nStatus_Lcdtime = br.ReadUInt32();
                cfg_info.nStatus_Tvout = br.ReadUInt32();
                cfg_info.nStatus_Speaker_Volume = br.ReadUInt32();
                cfg_info.nStatus_Mic_Volume = br.ReadUInt32();
                cfg_info.nStatus_UseOSD = br.ReadUInt32();
                cfg_info.nStatus_UseLED = br.ReadUInt32();
                cfg_info.nStatus_UseEventMode = br.ReadUInt32();
                cfg_info.nStatus_FrontCameraQuility = br.ReadUInt32();
                cfg_info.nStatus_BackCameraQuility = br.ReadUInt32();


                cfg_info.nStatus_StoreTime = br.ReadUInt32();
                cfg_info.nStatus_UseDualChannel = br.ReadUInt32();
                cfg_info.nStatus_AutoParkingMode = br.ReadUInt32();
                cfg_info.nStatus_MotionSensitive = br.ReadUInt32();
                cfg_info.nStatus_ImpactSensitive_driving = br.ReadUInt32();
                cfg_info.nStatus_ImpactSensitive_parking = br.ReadUInt32();
                cfg_info.nStatus_IsDST = br.ReadUInt32();
                // nTimeZone and the calibration values are signed, so they are read with
                // ReadInt32.
                cfg_info.nTimeZone = br.ReadInt32();

                cfg_info.nValue_Calibration_X = br.ReadInt32();
                cfg_info.nValue_Calibration_Y = br.ReadInt32();
                cfg_info.nInfinityOverwrite = br.ReadUInt32();

                cfg_info.nAutoEvtOverwrite = br.ReadUInt32();
                cfg_info.nManualEvtOverwrite = br.ReadUInt32();
                cfg_info.nAccelerStat = br.ReadUInt32();
                cfg_info.nForceFormat = br.ReadUInt32();
                cfg_info.nAutoEventRatio = br.ReadUInt32();
                cfg_info.nManualEventRatio = br.ReadUInt32();
                cfg_info.nParkEventRatio = br.ReadUInt32();


                cfg_info.nCutoff = br.ReadUInt32();
                cfg_info.nLcdBrightness = br.ReadUInt32();
                cfg_info.nTvOut = br.ReadUInt32();
                cfg_info.nScreenSaver = br.ReadUInt32();
                cfg_info.nTempProtect = br.ReadUInt32();

                cfg_info.nPmEvtDetec = br.ReadUInt32();
                cfg_info.nContinousSec = br.ReadUInt32();
                cfg_info.nUseAcc = br.ReadUInt32();
                nMoviePre = (int)cfg_info.nManualEventRatio;
                nMotionPre = (int)cfg_info.nParkEventRatio;
                nEventPre = (int)cfg_info.nAutoEventRatio;

                // The padding is read and kept so that a save writes it back unchanged.
                for (int i = 0; i < MAX_STRUCT_PAD_CNT; i++)
                {
                    cfg_info.PAD[i] = br.ReadUInt32();
                }
                // Reads the tail up to the end of the file; with extraSize 0 this is an empty
                // array.
                cfg_extra = br.ReadBytes(extraSize);
                // Reopens the file and checksums every byte after the first four, independent of
                // how many bytes the field reads consumed.
                uint crc_calc = CheckFileIsValid(fileName);

                br.Close();
                fs.Close();

                // A mismatch returns false before SetConfigValue_WBE60, so the controls are not
                // filled from a file that fails validation.
                if (crc_calc != crc_read)
                {
                    return false;
                }

                SetConfigValue_WBE60();
                return true;
            }
            catch
            {
                br.Close();
                fs.Close();

                return false;
            }
        }



        /// <summary>
        /// Writes every field in the order LoadConfigFile_WBE60 reads them, with a zero placeholder
        /// for the checksum, then appends any trailing data kept from the load. The writer and
        /// stream must be closed before MakeCRC reopens the file, or the bytes it checksums could
        /// still be buffered.
        /// </summary>
        private void MakeConfigFile(string fileName)
        {

            FileStream fs;
            // Both branches open the normalised path with FileMode.Create, which truncates an
            // existing file, so the file ends after the padding or the kept trailing data.
            if (MainWindow.cfgFileExist == false)
            {
                fs = new FileStream(fileName.EndsWith("config.dat") ? fileName : fileName.EndsWith("\\") ? fileName + "config.dat" : fileName,
                    FileMode.Create, FileAccess.Write);
            }
            else
            {
                fs = new FileStream(fileName.EndsWith("config.dat") ? fileName : fileName.EndsWith("\\") ? fileName + "config.dat" : fileName,
                                    FileMode.Create, FileAccess.Write);
            }

            BinaryWriter bw = new BinaryWriter(fs);
            uint checkSum = 0;
            // Placeholder for the checksum; MakeCRC overwrites these four bytes once the body is
            // on disk.
            bw.Write(checkSum);


            // Exactly 32 name bytes are written, so MODEL_NAME must be at least that long; the
            // save handler allocates a fresh 32-byte buffer.
            for (int i = 0; i < 32; i++)
            {
                bw.Write(cfg_info.dev_info.MODEL_NAME[i]);
            }
            bw.Write(cfg_info.dev_info.VERSION_MAJOR);
            bw.Write(cfg_info.dev_info.VERSION_MINOR1);
            bw.Write(cfg_info.dev_info.VERSION_MINOR2);
            for (int i = 0; i < 5; i++)
            {
                bw.Write(cfg_info.dev_info.PAD[i]);
            }


            for (int i = 0; i < MAXCAMERA_COUNT; i++)
            {
                bw.Write(cfg_info.camera_config[i].nVideoResolution);
                bw.Write(cfg_info.camera_config[i].nVideoQuality);
                bw.Write(cfg_info.camera_config[i].nVideoFrameRate);
                bw.Write(cfg_info.camera_config[i].nCameraRotate);
                bw.Write(cfg_info.camera_config[i].nBrightness);
                bw.Write(cfg_info.camera_config[i].nContrast);
                bw.Write(cfg_info.camera_config[i].nSharpness);
                for (int j = 0; j < 3; j++)
                {
                    bw.Write(cfg_info.camera_config[i].PAD[j]);
                }
            }

            bw.Write(cfg_info.nStatus_Parking);
            bw.Write(cfg_info.nStatus_Mic);
            bw.Write(cfg_info.nStatus_Pip);
            bw.Write(cfg_info.nStatus_Speaker_Onoff);
            bw.Write(cfg_info.nStatus_Voltage);
            bw.Write(cfg_info.nStatus_Lcdtime);
            bw.Write(cfg_info.nStatus_Tvout);
            bw.Write(cfg_info.nStatus_Speaker_Volume);
            bw.Write(cfg_info.nStatus_Mic_Volume);
            bw.Write(cfg_info.nStatus_UseOSD);
            bw.Write(cfg_info.nStatus_UseLED);
            bw.Write(cfg_info.nStatus_UseEventMode);
            bw.Write(cfg_info.nStatus_FrontCameraQuility);
            bw.Write(cfg_info.nStatus_BackCameraQuility);

            bw.Write(cfg_info.nStatus_StoreTime);
            bw.Write(cfg_info.nStatus_UseDualChannel);
            bw.Write(cfg_info.nStatus_AutoParkingMode);
            bw.Write(cfg_info.nStatus_MotionSensitive);
            bw.Write(cfg_info.nStatus_ImpactSensitive_driving);
            bw.Write(cfg_info.nStatus_ImpactSensitive_parking);
            bw.Write(cfg_info.nStatus_IsDST);
            bw.Write(cfg_info.nTimeZone);

            bw.Write(cfg_info.nValue_Calibration_X);
            bw.Write(cfg_info.nValue_Calibration_Y);
            bw.Write(cfg_info.nInfinityOverwrite);
            bw.Write(cfg_info.nAutoEvtOverwrite);
            bw.Write(cfg_info.nManualEvtOverwrite);
            bw.Write(cfg_info.nAccelerStat);
            bw.Write(cfg_info.nForceFormat);
            bw.Write(cfg_info.nAutoEventRatio);
            bw.Write(cfg_info.nManualEventRatio);
            bw.Write(cfg_info.nParkEventRatio);

            bw.Write(cfg_info.nCutoff);
            bw.Write(cfg_info.nLcdBrightness);
            bw.Write(cfg_info.nTvOut);
            bw.Write(cfg_info.nScreenSaver);
            bw.Write(cfg_info.nTempProtect);

            bw.Write(cfg_info.nPmEvtDetec);
            bw.Write(cfg_info.nContinousSec);
            bw.Write(cfg_info.nUseAcc);

            for (int i = 0; i < MAX_STRUCT_PAD_CNT; i++)
            {
                bw.Write(cfg_info.PAD[i]);
            }

            // Appends the trailing bytes read from the original file so they survive a save.
            if (isExtraData)
            {
                bw.Write(cfg_extra);
            }

            bw.Close();
            fs.Close();
            // Called with the raw fileName; MakeCRC applies the same config.dat normalisation, so
            // it patches the file just written.
            MakeCRC(fileName);

        }

      
        /// <summary>
        /// Returns MakeCrc of every byte after the first four; it does not compare, leaving that to
        /// LoadConfigFile_WBE60.
        /// </summary>
        private uint CheckFileIsValid(string fileName)
        {
            FileStream fs = new FileStream(fileName.EndsWith("config.dat") ? fileName : fileName.EndsWith("\\") ? fileName + "config.dat" : fileName,
                                            FileMode.Open, FileAccess.Read);
            long fileSize = fs.Length;
            byte[] byteCfg = new byte[fileSize - 4];

            BinaryReader br = new BinaryReader(fs);

            uint crc_read = br.ReadUInt32();

            byteCfg = br.ReadBytes((int)fileSize - 4);

            br.Close();
            fs.Close();

            uint crc_calc = MakeCrc(byteCfg, (int)fileSize - 4);
            return crc_calc;
        }

        /// <summary>
        /// Second half of a save: reads back the body written with a zero checksum, computes
        /// MakeCrc over it, and rewrites the file from offset 0 with the checksum followed by the
        /// same body. The length is unchanged, so opening with FileMode.Open and overwriting is
        /// enough. Returns true whenever it completes; failures surface as exceptions.
        /// </summary>
        private bool MakeCRC(string fileName)
        {
            FileStream fs = new FileStream(fileName.EndsWith("config.dat") ? fileName : fileName.EndsWith("\\") ? fileName + "config.dat" : fileName,
                                             FileMode.Open, FileAccess.Read);
            long fileSize = fs.Length;
            byte[] byteCfg = new byte[fileSize - 4];

            BinaryReader br = new BinaryReader(fs);

            // The placeholder word is read only to move past it; the variable is reused for the
            // computed checksum.
            uint crc_read = br.ReadUInt32();

            byteCfg = br.ReadBytes((int)fileSize - 4);

            br.Close();
            fs.Close();

            crc_read = MakeCrc(byteCfg, (int)fileSize - 4);

            FileStream fsSave = new FileStream(fileName.EndsWith("config.dat") ? fileName : fileName.EndsWith("\\") ? fileName + "config.dat" : fileName,
                                               FileMode.Open, FileAccess.Write);
            BinaryWriter bw = new BinaryWriter(fsSave);

            bw.Write(crc_read);
            bw.Write(byteCfg);

            bw.Close();
            fsSave.Close();

            return true;
        }

        private void titleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void titleMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void titleClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// One handler serves every combo box: the sender is matched by reference and its selection
        /// is stored into the matching cfg_info field. It is the inverse of SetConfigValue_WBE60,
        /// so mappings must be changed in both places.
        /// </summary>
        private void cbbBitrate_DropDownClosed(object sender, EventArgs e)
        {
            var combo = sender as ComboBox;

            if (combo == cbbMode)
            {
                int currentIdx = combo.SelectedIndex;

                switch (currentIdx)
                {
                    case 0: //auto event
                        cfg_info.nStatus_UseEventMode = 0;
                        break;

                    case 1: //manual event
                        cfg_info.nStatus_UseEventMode = 1;
                        break;
                    default:
                        cfg_info.nStatus_UseEventMode = 0;
                        break;
                }

            }
            else if (combo == cbbBitrate)
            {
                int currentIdx = combo.SelectedIndex;

                // Reverse order, as in SetConfigValue_WBE60: item 0 stores 2, item 2 stores 0, and
                // −1 or any other index stores 2.
                switch (currentIdx)
                {
                    case 0:
                        cfg_info.nStatus_FrontCameraQuility = 2;
                        break;

                    case 1:
                        cfg_info.nStatus_FrontCameraQuility = 1;
                        break;


                    case 2:
                        cfg_info.nStatus_FrontCameraQuility = 0;
                        break;

                    default:
                        cfg_info.nStatus_FrontCameraQuility = 2;
                        break;

                }

            }
            else if (combo == cbbBitrate2ch)
            {
                switch (combo.SelectedIndex)
                {
                    case 0:
                        cfg_info.nStatus_BackCameraQuility = 2;
                        break;

                    case 1:
                        cfg_info.nStatus_BackCameraQuility = 1;
                        break;

                    case 2:
                        cfg_info.nStatus_BackCameraQuility = 0;
                        break;

                    default:
                        cfg_info.nStatus_BackCameraQuility = 2;
                        break;

                }

            }


            else if (combo == cbbRectTime)
            {
                // Item 0 stores 1, keeping the +1 offset that SetConfigValue_WBE60 undoes.
                cfg_info.nStatus_StoreTime = (uint)combo.SelectedIndex + 1;
            }

            else if (combo == cbbMotionSense)
            {
                cfg_info.nStatus_MotionSensitive = (uint)combo.SelectedIndex;
            }

            else if (combo == cbbSensor)
            {
                cfg_info.nStatus_ImpactSensitive_driving = (uint)combo.SelectedIndex;
            }

            else if (combo == cbbparkSensor)
            {
                cfg_info.nStatus_ImpactSensitive_parking = (uint)combo.SelectedIndex;
            }

            else if (combo == cbbAudioOutput)
            {
                // Item 0 switches the speaker off and keeps the last volume; any other item turns
                // it on with that index as volume, so item 3 stores on and volume 3.
                int speaker_onoff = combo.SelectedIndex;
                if (speaker_onoff == 0) // off 
                {
                    cfg_info.nStatus_Speaker_Onoff = 0;
                }
                else
                {
                    cfg_info.nStatus_Speaker_Onoff = 1;
                    cfg_info.nStatus_Speaker_Volume = (uint)speaker_onoff;
                }
            }

            else if (combo == cbbAudioInput)
            {
                int mic = combo.SelectedIndex;
                if (mic == 0) // off 
                {
                    cfg_info.nStatus_Mic = 0;
                }
                else
                {
                    cfg_info.nStatus_Mic = 1;
                    cfg_info.nStatus_Mic_Volume = (uint)mic;
                }

            }


            else if (combo == cbbAutoParkingMode)
            {
                cfg_info.nStatus_AutoParkingMode = (uint)combo.SelectedIndex;
            }

            else if (combo == cbbScreenSave)
            {
                cfg_info.nScreenSaver = (uint)combo.SelectedIndex;
            }

            else if (combo == cbbtv)
            {
                cfg_info.nStatus_Tvout = (uint)combo.SelectedIndex;
            }

            else if (combo == cbbOSD)
            {
                cfg_info.nStatus_UseOSD = (uint)combo.SelectedIndex;
            }

            else if (combo == cbbLed)
            {
                cfg_info.nStatus_UseLED = (uint)combo.SelectedIndex;
            }

            else if (combo == cbbPower)
            {
                cfg_info.nStatus_Voltage = (uint)combo.SelectedIndex;
            }
            else if (combo == cbbCh)
            {
                cfg_info.nStatus_UseDualChannel = (uint)combo.SelectedIndex;
            }
            else if (combo == cbbUseAcc)
            {
                cfg_info.nUseAcc = (uint)combo.SelectedIndex;
            }
            else if (combo == cbbTimeZone)
            {
                // Inverse of the list formula: item 10 stores 9, item 0 stores 19, item 19 stores
                // 0.
                cfg_info.nTimeZone = 19 - combo.SelectedIndex;
            }

        }

        /// <summary>
        /// Resets only camera 0's brightness, contrast and sharpness to 50 and moves the sliders to
        /// match.
        /// </summary>
        private void btnVideoDefault_Click(object sender, RoutedEventArgs e)
        {
            SetDefaultVideo_WBE60();
        }


        /// <summary>
        /// Shared by the three image sliders. The fill image's right margin is its width times (1 −
        /// value/99), so 99 shows the whole image and 0 hides it; for a 200-wide image and value 50
        /// the margin is (int)(200 − 101.01) = 98. The new value is stored in camera 0's config,
        /// with sliderColor writing nSharpness.
        /// </summary>
        private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var slide = sender as Slider;
            if (slide == sliderBrightness)
            {
                double brightness = sliderBrightness.Value / 99;
                int moveMargin = (int)(imgBri.Width - imgBri.Width * brightness);
                imgBri.Margin = new Thickness(0, 3, moveMargin, 3);
                cfg_info.camera_config[0].nBrightness = (int)e.NewValue;
            }
            else if (slide == sliderContrast)
            {
                double contrast = sliderContrast.Value / 99;
                int moveMargin = (int)(imgCon.Width - imgCon.Width * contrast);
                imgCon.Margin = new Thickness(0, 3, moveMargin, 3);
                cfg_info.camera_config[0].nContrast = (int)e.NewValue;
            }
            else if (slide == sliderColor)
            {
                double saturation = sliderColor.Value / 99;
                int moveMargin = (int)(imgCol.Width - imgCol.Width * saturation);
                imgCol.Margin = new Thickness(0, 3, moveMargin, 3);
                cfg_info.camera_config[0].nSharpness = (int)e.NewValue;
            }
        }

        private void dateTimeUpDown1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

        }

        private void CfgWBE60TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Restores defaults and refreshes every control and label; unlike the load path it does
        /// not reallocate cfg_info, so fields SetDefault_WBE60 leaves alone keep their loaded
        /// values.
        /// </summary>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            SetDefault_WBE60();
            SetConfigValue_WBE60();
            WriteModelName_WBE60();
        }

        /// <summary>
        /// Collects the range-slider ratios and the model name into cfg_info, writes the file, then
        /// closes the window. The wait cursor comes from Windows Forms.
        /// </summary>
        private void btnSaveAndClose_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            GetRangeSliderValue();
            // A fresh zeroed buffer means a shorter name is NUL-padded to 32 bytes; at most 32
            // characters are encoded, and Encoding.ASCII turns any non-ASCII one into '?'.
            cfg_info.dev_info.MODEL_NAME = new byte[32];
            Encoding.ASCII.GetBytes(tbModelName.Text, 0, Math.Min(tbModelName.Text.Length, 32), cfg_info.dev_info.MODEL_NAME, 0);
            MakeConfigFile(cfgFileName);
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            this.Close();
        }

        /// <summary>
        /// The range slider's two thumbs split 100 percent in steps of 5: auto gets what lies above
        /// the upper thumb, park the span between the thumbs, manual the remainder below the lower
        /// thumb. For upper 16 and lower 4: auto 100 − 80 = 20, park 80 − 20 = 60, manual 20.
        /// </summary>
        private void GetRangeSliderValue()
        {
            cfg_info.nAutoEventRatio = 100 -(uint) WBE60rangeSlider.upperSlider.Value * 5;
            cfg_info.nParkEventRatio = (uint)(WBE60rangeSlider.upperSlider.Value * 5) - (uint)(WBE60rangeSlider.lowerSlider.Value * 5);
            cfg_info.nManualEventRatio = 100 - cfg_info.nAutoEventRatio - cfg_info.nParkEventRatio;
        }

        /// <summary>
        /// Marks the event handled once the text exceeds 7 characters; the same length test appears
        /// in tbModelName_KeyDown.
        /// </summary>
        private void tbModelName_TextChanged(object sender, TextChangedEventArgs e)
        {
            string str = tbModelName.Text;
            if (str.Length > 7)
            {
                e.Handled = true;
            }

        }

        /// <summary>
        /// Accepts typed text only when every character is an ASCII letter, digit or space,
        /// matching what Encoding.ASCII can store in MODEL_NAME.
        /// </summary>
        private void tbModelName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("^[0-9a-zA-Z ]+$");
            if (regex.IsMatch(e.Text))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Key.D0 through Key.Z spans the digit-row and letter keys in WPF's Key enumeration; those
        /// keys and NumPad0 to NumPad9 pass, and every other key is marked handled. Text longer
        /// than 7 characters marks the event handled regardless of the key.
        /// </summary>
        private void tbModelName_KeyDown(object sender, KeyEventArgs e)
        {
            string str = tbModelName.Text;
            if (str.Length > 7)
            {
                e.Handled = true;
            }
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key >= Key.D0 && e.Key <= Key.Z))
            {
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Key presses routed through an input method editor report Key.ImeProcessed; handling them
        /// here keeps composed input out of the name box.
        /// </summary>
        private void tbModelName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.ImeProcessed)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Moves the thumb straight to the click point and truncates to a whole number. Value = x ÷
        /// (width ÷ range): on a 198-wide slider spanning 0 to 99 each unit is 2 pixels, so a click
        /// at x = 101 gives 50.5, stored as 50.
        /// </summary>
        private void Slider_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Slider sd = sender as Slider;

            Point pos = e.GetPosition(sd);
            sd.Value = pos.X / (sd.ActualWidth / (sd.Maximum - sd.Minimum));
            sd.Value = (uint)sd.Value;
        }

        /// <summary>
        /// Arrow keys step by exactly 1 and are clamped to 0 to 99; every key, arrows included, is
        /// marked handled, so the slider's own keyboard handling never runs.
        /// </summary>
        private void slider_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Slider sd = sender as Slider;

            switch (e.Key)
            {
                case Key.Left:
                    sd.Value = sd.Value - 1;
                    if (sd.Value < 0)
                    {
                        sd.Value = 0;
                    }
                    break;

                case Key.Right:
                    sd.Value = sd.Value + 1;
                    if (sd.Value > 99)
                    {
                        sd.Value = 99;
                    }
                    break;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Blocks only Up and Down on these sliders; other keys keep their default behaviour.
        /// </summary>
        private void SensorSlider_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Uses the same click-to-position formula as Slider_MouseLeftButtonDown but rounds half up
        /// instead of truncating, so 2.4 becomes 2 and 2.6 becomes 3.
        /// </summary>
        private void SensorSlider_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Slider sd = sender as Slider;

            Point pos = e.GetPosition(sd);


            sd.Value = pos.X / (sd.ActualWidth / (sd.Maximum - sd.Minimum));

            uint intValue = (uint)sd.Value;
            double decimalness = sd.Value - intValue;
            if (decimalness < 0.5)
            {
                sd.Value = intValue;
            }
            else
            {
                sd.Value = intValue + 1;
            }
        }
    }
}
