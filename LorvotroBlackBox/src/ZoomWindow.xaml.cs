/*
 * Shows an enlarged region of a captured JPEG named zoomcap.jpg stored beside the running
 * assembly. The constructor stores the crop origin and size; on Loaded the file is decoded, the
 * rectangle at (s_X, s_Y) of size zoomWidth by zoomHeight is cropped into myImage, and the zoom
 * slider is then wired. Slider changes multiply the displayed size with the same crop,
 * SetBitmapCnt reloads the file in place, and Unloaded clears MainWindow.zoomWindowOn, disposes
 * the stream and deletes the capture file.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Windows.Media.Effects;


using System.Reflection;
using Microsoft.Win32;

using System.Windows.Media.Imaging;

namespace Lorvotro.BlackBox
{
    /// <summary>
    /// ZoomWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ZoomWindow : Window
    {
        //이벤트 시작좌표
        int s_X = 0;
        int s_Y = 0;

        public BitmapImage myBitmap;
        public CroppedBitmap croppedImage;

        //zoom시 넓이, 높이, 저장할경우 
        int zoomWidth = 0;
        int zoomHeight = 0;

        string currentfullPath;
        string currentObject;
        string currentPath;

        /// <summary>
        /// ZoomWindow
        /// </summary>
        public ZoomWindow(int st_X, int st_Y, int ed_X, int ed_Y, int z_Width, int z_Height)
        {
            // 이벤트 Event 좌표 인식
            s_X = st_X;
            s_Y = st_Y;

            zoomWidth = z_Width;
            zoomHeight = z_Height;

            SizeToContent = System.Windows.SizeToContent.Manual;

            // Handlers are attached before InitializeComponent; Loaded fires later, once the XAML
            // elements such as myImage and zoomSlider exist.
            this.Loaded += new RoutedEventHandler(ZoomWindow_Loaded);
            this.Unloaded += new RoutedEventHandler(ZoomWindow_Unloaded);

            InitializeComponent();
        }

        private void ZoomWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            MainWindow.zoomWindowOn = false;

            // 이미지 소스 해제로 인한 메모리릭 제거
            if (myBitmap.StreamSource != null)
            {
                myBitmap.StreamSource.Dispose();
            }

            // The capture file is removed when the window unloads, so a new window can only load
            // after the file has been written again.
            if (File.Exists(currentPath + "\\zoomcap.jpg") == true)
            {
                File.Delete(currentPath + "\\zoomcap.jpg");
            }
        }

        private string GetResourceString(string strID)
        {
            return (String)FindResource(strID);
        }

        /// <summary>
        /// ZoomWindow_Loaded
        /// 창 열림시 캡쳐 사진 확대
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZoomWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                myImage.Width = zoomWidth;
                myImage.Height = zoomHeight;

                // The capture is looked up in the directory of the executing assembly rather than
                // the current working directory.
                currentObject = Assembly.GetExecutingAssembly().Location;
                currentPath = Path.GetDirectoryName(currentObject);

                currentfullPath = currentPath + "\\zoomcap.jpg";

                this.myBitmap = new BitmapImage();

                myBitmap.BeginInit();
                myBitmap.StreamSource = new FileStream(currentfullPath, FileMode.Open, FileAccess.Read);
                // OnLoad decodes the whole image during EndInit, so the pixels remain available
                // after the stream is disposed on Unloaded.
                myBitmap.CacheOption = BitmapCacheOption.OnLoad;
                myBitmap.EndInit();

                // The crop rectangle must lie inside the image; one reaching past its edges, like
                // a missing file, throws and lands in the catch below.
                croppedImage = new CroppedBitmap(myBitmap, new Int32Rect(s_X, s_Y, zoomWidth, zoomHeight));

                myImage.Source = croppedImage;
            }
            catch (Exception)
            {
                // Any failure while loading or cropping shows a localized message and closes the
                // window instead of showing an empty image.
                MessageBox.Show(GetResourceString("STR_BB_MSG_STRING_10")); //"캡쳐 이미지를 불러오는 도중 오류가 발생하였습니다.");
                Close();
            }

            // Slider events are hooked here rather than in the constructor, after the first crop
            // has been attempted.
            zoomSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(zoomSlider_ValueChanged);
            zoomSlider.MouseWheel += new MouseWheelEventHandler(zoomSlider_MouseWheel);
        }

        /// <summary>
        /// zoomSlider_MouseWheel
        /// 마우스 휠
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zoomSlider_MouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

        /// <summary>
        /// zoomSlider_ValueChanged
        /// 마우스 슬라이더
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zoomSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Scales only the displayed size: with zoomWidth 200 and a slider value of 1.5 the
            // image becomes 300 wide, while the crop stays 200 pixels, so the same region is
            // stretched.
            myImage.Width = zoomWidth * e.NewValue;
            myImage.Height = zoomHeight * e.NewValue;

            croppedImage = new CroppedBitmap(myBitmap, new Int32Rect(s_X, s_Y, zoomWidth, zoomHeight));

            myImage.Source = croppedImage;
        }

        /// <summary>
        /// SetBitmapCnt
        ///  ZOOM화면 비트맵 정보
        /// </summary>
        public void SetBitmapCnt()
        {
            // Depends on currentPath set in ZoomWindow_Loaded, so it must be called after the
            // window has loaded; it reads the file again and recrops the same rectangle.
            currentfullPath = currentPath + "\\zoomcap.jpg";
            this.myBitmap = new BitmapImage();

            myBitmap.BeginInit();
            myBitmap.StreamSource = new FileStream(currentfullPath, FileMode.Open, FileAccess.Read);
            myBitmap.CacheOption = BitmapCacheOption.OnLoad;
            myBitmap.EndInit();

            croppedImage = new CroppedBitmap(myBitmap, new Int32Rect(s_X, s_Y, zoomWidth, zoomHeight));

            myImage.Source = croppedImage;
        }
    }
}
