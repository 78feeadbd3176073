/*
 * Plays .avi and .mp4 files found under a chosen folder and drives a separate MediaControlWindow
 * bar that is kept pinned to the bottom edge of this window. It also opens a zoom window over a
 * dragged part of the video and a configuration dialog. The constructor fills the model and
 * language combo boxes from a TalneDor.UserControl1 instance, wires the control bar's events to
 * the handlers below and starts a 250 ms timer. That timer carries playback state to the bar: it
 * sets the times and the position slider, unless mediaSliderHeld shows the user is seeking, and
 * rewrites the zoom capture JPEG while zoom is on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Win32;

namespace Lorvotro.BlackBox
{
    /// <summary>
    /// MainWindow.xaml의 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Public and static. This class only ever sets it to true. While it stays true, new zoom
        /// drags are ignored, and each timer tick recaptures the video for zoomWindow.
        /// </summary>
        public static bool zoomWindowOn = false;
        /// <summary>
        /// Written by btnSetup_Click just before the configuration window opens. It is static, so
        /// it is visible outside this window.
        /// </summary>
        public static bool cfgFileExist = false;

        TalneDor.UserControl1 modelInfo;
        String[] modelName;
        String[] language;

        MediaControlWindow mediaControl;
        DispatcherTimer mediaTimer;
        bool mediaSliderHeld = false;

        /// <summary>
        /// Null until a folder is picked. From then on it always ends in a backslash, so a file
        /// name such as config.dat can be appended directly.
        /// </summary>
        string folderPath = null;
        List<string> playList = new List<string>();
        /// <summary>
        /// Index into playList of the file last passed to PlayFile. The next-file and previous-file
        /// handlers step from it.
        /// </summary>
        int playIdx = 0;

        ZoomWindow zoomWindow;
        /// <summary>
        /// Drag start point, in gridVideo coordinates.
        /// </summary>
        Point zoomStart;
        /// <summary>
        /// Render size of the zoom capture. It is fixed when a zoom window opens and reused by
        /// every later capture.
        /// </summary>
        int zoomCapWidth;
        int zoomCapHeight;

        public MainWindow()
        {
            InitializeComponent();

            modelInfo = new TalneDor.UserControl1();

            // Each array is sized from the reported count before being filled by reference.
            modelName = new String[modelInfo.getModelCount()];
            modelInfo.getModelName(ref modelName);
            foreach (String name in modelName)
            {
                cbbModel.Items.Add(name);
            }
            cbbModel.SelectedIndex = 0;

            language = new String[modelInfo.getLanguageCount()];
            modelInfo.getLanguage(ref language);
            foreach (String lan in language)
            {
                // The combo box shows only the file name, while the language array keeps the full
                // path that the selection handler needs.
                cbbLanguage.Items.Add(Path.GetFileName(lan));
            }
            cbbLanguage.SelectedIndex = 0;

            mediaControl = new MediaControlWindow();
            mediaControl.PlayClick += new MediaControlWindow.Control_ClickEventHandler(mediaControl_PlayClick);
            mediaControl.PauseClick += new MediaControlWindow.Control_ClickEventHandler(mediaControl_PauseClick);
            mediaControl.StopClick += new MediaControlWindow.Control_ClickEventHandler(mediaControl_StopClick);
            mediaControl.NextClick += new MediaControlWindow.Control_ClickEventHandler(mediaControl_NextClick);
            mediaControl.PreviousClick += new MediaControlWindow.Control_ClickEventHandler(mediaControl_PreviousClick);
            mediaControl.NextFileClick += new MediaControlWindow.Control_ClickEventHandler(mediaControl_NextFileClick);
            mediaControl.PreviousFileClick += new MediaControlWindow.Control_ClickEventHandler(mediaControl_PreviousFileClick);
            mediaControl.VolumeClick += new MediaControlWindow.Control_ClickEventHandler(mediaControl_VolumeClick);
            mediaControl.VolumeMuteClick += new MediaControlWindow.Control_ClickEventHandler(mediaControl_VolumeMuteClick);
            mediaControl.VolSlider_ValueChangedEventHandler += new MediaControlWindow.Control_Slider_ValueChangedEventHandler(mediaControl_VolSlider_ValueChanged);
            mediaControl.SpeedSlider_ValueChangedEventHandler += new MediaControlWindow.Control_Slider_ValueChangedEventHandler(mediaControl_SpeedSlider_ValueChanged);
            mediaControl.MDSlider_ValueChangedEventHandler += new MediaControlWindow.Control_Slider_ValueChangedEventHandler(mediaControl_MDSlider_ValueChanged);
            mediaControl.MDSlider_DragStarted += new MediaControlWindow.Control_Slider_DragStartedEventHandler(mediaControl_MDSlider_DragStarted);
            mediaControl.MDSlider_DragCompleted += new MediaControlWindow.Control_Slider_DragCompletedEventHandler(mediaControl_MDSlider_DragCompleted);
            mediaControl.MouseLeftDownHandler += new MediaControlWindow.Control_Slider_MouseEventHandler(mediaControl_MouseLeftDown);
            mediaControl.MouseLeftUpHandler += new MediaControlWindow.Control_Slider_MouseEventHandler(mediaControl_MouseLeftUp);
            // These are set after the handlers are attached, so any change reaches mediaPlayer:
            // speed 10 gives SpeedRatio 1.0, and volume 50 gives Volume 0.5.
            mediaControl.SpeedSlider.Value = 10;
            mediaControl.volumeSlider.Value = 50;

            mediaTimer = new DispatcherTimer();
            mediaTimer.Interval = TimeSpan.FromMilliseconds(250);
            mediaTimer.Tick += new EventHandler(mediaTimer_Tick);
            mediaTimer.Start();

            // Owner and Show wait for Loaded. A window that has not been shown cannot be made an
            // owner, and ActualWidth and ActualHeight are only valid after layout.
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            mediaControl.Owner = this;
            PlaceMediaControl();
            mediaControl.Show();
        }

        // 컨트롤 바는 메인 창 아래쪽에 붙어 있음
        private void PlaceMediaControl()
        {
            mediaControl.Left = this.Left;
            mediaControl.Width = this.ActualWidth;
            // The bar overlays the bottom of this window. For example, Top 100, ActualHeight 600
            // and bar Height 80 give a bar Top of 620.
            mediaControl.Top = this.Top + this.ActualHeight - mediaControl.Height;
        }

        private void mainWin_LocationChanged(object sender, EventArgs e)
        {
            PlaceMediaControl();
        }

        private void mainWin_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            PlaceMediaControl();
        }

        private void mainWin_MouseMove(object sender, MouseEventArgs e)
        {
            // Maps the pointer from window coordinates to screen pixels, then through
            // TransformFromDevice into device-independent units, so it is on the same scale as
            // getMediaTop.
            Point p = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice.Transform(PointToScreen(e.GetPosition(this)));

            if (p.Y >= mediaControl.getMediaTop())
            {
                mediaControl.setVisibility(Visibility.Visible);
            }
            else
            {
                mediaControl.setVisibility(Visibility.Hidden);
            }
        }

        private void cbbLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int idx = cbbLanguage.SelectedIndex;
            // Entry 0 is loaded as a relative URI, with backslashes turned into the forward
            // slashes URIs require. Any other entry is resolved to an absolute file path.
            Uri uri = idx == 0 ? new Uri(language[0].Replace('\\', '/'), UriKind.Relative) : new Uri(Path.GetFullPath(language[idx]));

            // Replacing slot 0 swaps every string resource at once. This needs the application
            // resources to already hold at least one merged dictionary.
            Application.Current.Resources.MergedDictionaries[0] = new ResourceDictionary() { Source = uri };
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            OpenFolderDialog dlg = new OpenFolderDialog();
            if (dlg.ShowDialog() != true)
            {
                return;
            }

            // Appends a backslash only when it is missing. For example, C:\Rec becomes C:\Rec\,
            // while a drive root such as D:\ stays as it is.
            folderPath = dlg.FolderName.EndsWith("\\") ? dlg.FolderName : dlg.FolderName + "\\";

            EnumerationOptions options = new EnumerationOptions() { RecurseSubdirectories = true };
            // Searches every subfolder, then joins both extensions into one list. The Sort below
            // orders .avi and .mp4 files together by full path.
            List<string> files = new List<string>(Directory.GetFiles(folderPath, "*.avi", options));
            files.AddRange(Directory.GetFiles(folderPath, "*.mp4", options));
            if (files.Count == 0)
            {
                // folderPath is already updated at this point, so Setup can use the new folder
                // even when no videos were found and the old playlist remains.
                return;
            }

            files.Sort();
            playList = files;
            PlayFile(0);
        }

        private void PlayFile(int idx)
        {
            playIdx = idx;
            // idx must be a valid index into playList. The callers check the bounds first.
            mediaPlayer.Source = new Uri(playList[idx]);
            mediaPlayer.Play();
        }

        private void btnSetup_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing until a folder has been opened, and only opens for the model whose type
            // index is 3.
            if (folderPath == null || modelInfo.getModelTypeIdx(cbbModel.SelectedIndex) != 3)
            {
                return;
            }

            cfgFileExist = File.Exists(folderPath + "config.dat");
            // The window receives the full file path when config.dat exists, and the bare folder
            // path otherwise.
            ConfigurationWindowWBE60.cfgFileName = cfgFileExist ? folderPath + "config.dat" : folderPath;

            ConfigurationWindowWBE60 cfgWindow = new ConfigurationWindowWBE60();
            cfgWindow.cur_Model_Name = modelInfo.getModelName(cbbModel.SelectedIndex);
            cfgWindow.Owner = this;
            cfgWindow.ShowDialog();
        }

        #region Media control
        private void mediaControl_PlayClick(object sender, RoutedEventArgs e)
        {
            mediaPlayer.Play();
        }

        private void mediaControl_PauseClick(object sender, RoutedEventArgs e)
        {
            mediaPlayer.Pause();
        }

        private void mediaControl_StopClick(object sender, RoutedEventArgs e)
        {
            mediaPlayer.Stop();
        }

        private void mediaControl_NextClick(object sender, RoutedEventArgs e)
        {
            // Moves forward by one second without an upper clamp.
            mediaPlayer.Position = mediaPlayer.Position + TimeSpan.FromSeconds(1);
        }

        private void mediaControl_PreviousClick(object sender, RoutedEventArgs e)
        {
            TimeSpan pos = mediaPlayer.Position - TimeSpan.FromSeconds(1);
            // Clamps at zero, so a step back within the first second lands at 0:00:00.
            mediaPlayer.Position = pos < TimeSpan.Zero ? TimeSpan.Zero : pos;
        }

        private void mediaControl_NextFileClick(object sender, RoutedEventArgs e)
        {
            if (playIdx + 1 < playList.Count)
            {
                PlayFile(playIdx + 1);
            }
        }

        private void mediaControl_PreviousFileClick(object sender, RoutedEventArgs e)
        {
            if (playIdx > 0)
            {
                PlayFile(playIdx - 1);
            }
        }

        private void mediaControl_VolumeClick(object sender, RoutedEventArgs e)
        {
            // VolumeClick mutes and VolumeMuteClick unmutes, as wired here.
            mediaPlayer.IsMuted = true;
        }

        private void mediaControl_VolumeMuteClick(object sender, RoutedEventArgs e)
        {
            mediaPlayer.IsMuted = false;
        }

        private void mediaControl_VolSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            mediaPlayer.Volume = e.NewValue / 100;
        }

        private void mediaControl_SpeedSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            mediaPlayer.SpeedRatio = e.NewValue / 10;
        }

        private void mediaControl_MDSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Seeks live while a drag or press is in progress. Otherwise the timer's own slider
            // updates would feed back into Position.
            if (mediaSliderHeld)
            {
                mediaPlayer.Position = TimeSpan.FromSeconds(mediaControl.getMediaValue());
            }
        }

        private void mediaControl_MDSlider_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            mediaSliderHeld = true;
        }

        private void mediaControl_MDSlider_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            SeekMediaSlider();
        }

        /// <summary>
        /// A press on the slider sets the held flag just as a thumb drag does. The timer then stops
        /// moving the slider until SeekMediaSlider clears it.
        /// </summary>
        private void mediaControl_MouseLeftDown(object sender, MouseButtonEventArgs e)
        {
            mediaSliderHeld = true;
        }

        private void mediaControl_MouseLeftUp(object sender, MouseButtonEventArgs e)
        {
            SeekMediaSlider();
        }

        private void SeekMediaSlider()
        {
            // Seeks to the slider's final value, then releases the timer's control of the slider.
            mediaPlayer.Position = TimeSpan.FromSeconds(mediaControl.getMediaValue());
            mediaSliderHeld = false;
        }

        private void mediaTimer_Tick(object sender, EventArgs e)
        {
            // The duration is only known after the media has opened. Until then only the current
            // time is shown.
            if (mediaPlayer.NaturalDuration.HasTimeSpan)
            {
                mediaControl.setMaximum(mediaPlayer.NaturalDuration.TimeSpan.TotalSeconds);
                mediaControl.setTotalTime(mediaPlayer.NaturalDuration.TimeSpan.ToString(@"h\:mm\:ss"));
            }
            mediaControl.setCurrentTime(mediaPlayer.Position.ToString(@"h\:mm\:ss"));

            if (mediaSliderHeld == false)
            {
                mediaControl.MDmediaSlider.Value = mediaPlayer.Position.TotalSeconds;
            }

            // ZOOM 화면이 동영상을 따라감
            if (zoomWindowOn && zoomWindow.IsLoaded)
            {
                SaveZoomCapture();
                zoomWindow.SetBitmapCnt();
            }
        }
        #endregion

        #region Zoom
        private void gridVideo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            zoomStart = e.GetPosition(gridVideo);
            // Mouse capture makes the button-up arrive here even if the mouse is released outside
            // the grid.
            gridVideo.CaptureMouse();
        }

        private void gridVideo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ignores a button-up that had no matching press inside the grid.
            if (gridVideo.IsMouseCaptured == false)
            {
                return;
            }
            gridVideo.ReleaseMouseCapture();

            // 영상 영역 안으로 자름
            Point zoomEnd = e.GetPosition(gridVideo);
            // Normalises the drag in any direction and clamps it to the grid. For example, start
            // (300,50) and end (700,200) on a 640x360 grid give x1=100? No: they give x1=300,
            // y1=50, x2=640, y2=200.
            int x1 = (int)Math.Max(0, Math.Min(zoomStart.X, zoomEnd.X));
            int y1 = (int)Math.Max(0, Math.Min(zoomStart.Y, zoomEnd.Y));
            int x2 = (int)Math.Min(gridVideo.ActualWidth, Math.Max(zoomStart.X, zoomEnd.X));
            int y2 = (int)Math.Min(gridVideo.ActualHeight, Math.Max(zoomStart.Y, zoomEnd.Y));
            // Ignores zero-area drags and any drag made while a zoom window is already open. Mouse
            // capture has been released by then either way.
            if (x2 <= x1 || y2 <= y1 || zoomWindowOn)
            {
                return;
            }

            // 캡쳐 크기는 ZOOM 창이 닫힐 때까지 유지 (자르는 영역이 항상 이미지 안에 있음)
            zoomCapWidth = (int)gridVideo.ActualWidth;
            zoomCapHeight = (int)gridVideo.ActualHeight;
            SaveZoomCapture();

            // Passes the clipped corners, then the width and height. A drag from (100,50) to
            // (300,200) passes 100, 50, 300, 200, 200, 150.
            zoomWindow = new ZoomWindow(x1, y1, x2, y2, x2 - x1, y2 - y1);
            zoomWindow.Owner = this;
            zoomWindowOn = true;
            zoomWindow.Show();
        }

        // 동영상 화면을 zoomcap.jpg 로 저장
        private void SaveZoomCapture()
        {
            // ZoomWindow 가 열어 둔 파일을 먼저 닫음
            if (zoomWindowOn && zoomWindow.IsLoaded && zoomWindow.myBitmap.StreamSource != null)
            {
                // Closes the stream zoomWindow holds on the image before FileMode.Create below
                // overwrites the same file.
                zoomWindow.myBitmap.StreamSource.Dispose();
            }

            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
            {
                // Paints gridVideo through a VisualBrush at the fixed capture size, so a resized
                // grid is scaled into the same pixel dimensions.
                dc.DrawRectangle(new VisualBrush(gridVideo), null, new Rect(0, 0, zoomCapWidth, zoomCapHeight));
            }
            // At 96 DPI, one pixel equals one device-independent unit, which matches the grid
            // coordinates used for the zoom rectangle.
            RenderTargetBitmap rtb = new RenderTargetBitmap(zoomCapWidth, zoomCapHeight, 96, 96, PixelFormats.Pbgra32);
            rtb.Render(dv);

            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(rtb));
            // The file sits beside the executing assembly. FileMode.Create truncates it on every
            // save.
            using (FileStream fs = new FileStream(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\zoomcap.jpg", FileMode.Create))
            {
                encoder.Save(fs);
            }
        }
        #endregion
    }
}
