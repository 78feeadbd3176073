/*
 * Hosts the playback controls for a media view: play/pause, stop, previous/next, previous/next
 * file, volume, mute, a position slider and a speed slider. Nearly every click or slider change is
 * re-raised as one of the public events, so the host window does the actual media work and this
 * window mainly keeps its own visuals in step. Mouse clicks, drags and keyboard shortcuts are
 * routed through the same private click handlers. The host pushes state back in through the
 * setters for time text, slider maximum and visibility.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Lorvotro.BlackBox
{
    /// <summary>
    /// MediaControlWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MediaControlWindow : System.Windows.Window
    {
        /// <summary>
        /// The delegate types copy the WPF handler signatures, so subscribers receive the original
        /// sender and arguments unchanged. When a handler is called from a keyboard shortcut, both
        /// are null.
        /// </summary>
        public delegate void Control_ClickEventHandler(object sender, RoutedEventArgs e);
        public event Control_ClickEventHandler StopClick;
        public event Control_ClickEventHandler PlayClick;
        public event Control_ClickEventHandler PauseClick;
        public event Control_ClickEventHandler NextClick;
        public event Control_ClickEventHandler NextFileClick;
        public event Control_ClickEventHandler PreviousClick;
        public event Control_ClickEventHandler PreviousFileClick;
        public event Control_ClickEventHandler VolumeClick;
        public event Control_ClickEventHandler VolumeMuteClick;
        /// <summary>
        /// Drag start and drag completion on the position slider are passed to the host as they
        /// arrive.
        /// </summary>
        public delegate void Control_Slider_DragCompletedEventHandler(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e);
        public event Control_Slider_DragCompletedEventHandler MDSlider_DragCompleted;
        public delegate void Control_Slider_DragStartedEventHandler(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e);
        public event Control_Slider_DragStartedEventHandler MDSlider_DragStarted;
        public delegate void Control_Slider_ValueChangedEventHandler(object sender, RoutedPropertyChangedEventArgs<Double> e);
        public event Control_Slider_ValueChangedEventHandler MDSlider_ValueChangedEventHandler;
        public event Control_Slider_ValueChangedEventHandler VolSlider_ValueChangedEventHandler;
        public event Control_Slider_ValueChangedEventHandler SpeedSlider_ValueChangedEventHandler;

        /// <summary>
        /// Raised only for the position slider, when the left mouse button goes down or comes up on
        /// it.
        /// </summary>
        public delegate void Control_Slider_MouseEventHandler(object sender, MouseButtonEventArgs e);
        public event Control_Slider_MouseEventHandler MouseLeftDownHandler;
        public event Control_Slider_MouseEventHandler MouseLeftUpHandler;

        public MediaControlWindow()
        {
            InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(MediaControlWindow_Loaded);

            this.MouseMove += new MouseEventHandler(MediaControlWindow_MouseMove);
        }

        /// <summary>
        /// Shows the window while the pointer is above its bottom edge and hides it once the
        /// reported Y reaches or passes ActualHeight.
        /// </summary>
        private void MediaControlWindow_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.GetPosition(this);

            if (p.Y < this.ActualHeight)
            {
                this.Visibility = Visibility.Visible;
            }
            else
            {
                this.Visibility = Visibility.Hidden;
            }
        }
        private void MediaControlWindow_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Raises PlayClick first, then swaps which of the two buttons is shown. Space uses the
        /// visible button to decide whether to play or pause.
        /// </summary>
        private void btPlay_Click(object sender, RoutedEventArgs e)
        {
            PlayClick(sender, e);
            btPlay.Visibility = System.Windows.Visibility.Hidden;
            btPause.Visibility = System.Windows.Visibility.Visible;
        }

        private void btPause_Click(object sender, RoutedEventArgs e)
        {
            PauseClick(sender, e);
            btPlay.Visibility = System.Windows.Visibility.Visible;
            btPause.Visibility = System.Windows.Visibility.Hidden;
        }

        private void mediaWinSlider_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            this.MDSlider_DragCompleted(sender, e);
        }

        private void mediaWinSlider_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            MDSlider_DragStarted(sender, e);
        }

        /// <summary>
        /// Forwards the change to the host, then shrinks the progress image's right margin as the
        /// value grows. For example, a Width of 300, Value 25 and Maximum 100 give per 0.25 and a
        /// right margin of 225.
        /// </summary>
        private void mediaWinSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.MDSlider_ValueChangedEventHandler(sender, e);
            double per = this.MDmediaSlider.Value / this.MDmediaSlider.Maximum;
            int w = (int)(imgSlider.Width - imgSlider.Width * per);
            imgSlider.Margin = new Thickness(0, 0, w, 0);
        }

        public double getMediaValue()
        {
            return MDmediaSlider.Value;
        }
        /// <summary>
        /// Truncates the window's Top coordinate to an int.
        /// </summary>
        public int getMediaTop()
        {
            return (int)this.Top;
        }

        public void setVisibility(Visibility vi)
        {
            this.Visibility = vi;
        }
        public void setCurrentTime(String str)
        {
            tbCurrentTime.Text = str;
        }
        public void setTotalTime(String str)
        {
            tbTotalTime.Text = str;
        }
        public double getMaximum()
        {
            return this.MDmediaSlider.Maximum;
        }
        public void setMaximum(double Max)
        {
            this.MDmediaSlider.Maximum = Max;
        }



        private void btStop_Click(object sender, RoutedEventArgs e)
        {
            StopClick(sender, e);
        }

        private void btNext_Click(object sender, RoutedEventArgs e)
        {
            NextClick(sender, e);
        }

        private void btNextFile_Click(object sender, RoutedEventArgs e)
        {
            NextFileClick(sender, e);
        }

        /// <summary>
        /// Treats 100 as the full volume. For example, with an image Width of 100, Value 40 gives a
        /// right margin of 60.
        /// </summary>
        private void mediaVolumeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.VolSlider_ValueChangedEventHandler(sender, e);

            double per = this.volumeSlider.Value / 100;
            int w = (int)(imgVol.Width - imgVol.Width * per);
            imgVol.Margin = new Thickness(0, 1, w, 1);
        }

        private void btPreviousFile_Click(object sender, RoutedEventArgs e)
        {
            PreviousFileClick(sender, e);
        }

        private void btnVolume_Click(object sender, RoutedEventArgs e)
        {
            VolumeClick(sender, e);
        }

        private void btnVolume_mute_Click(object sender, RoutedEventArgs e)
        {
            VolumeMuteClick(sender, e);
        }

        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            PreviousClick(sender, e);
        }

        /// <summary>
        /// Scales against 20, so with an image Width of 200, Value 5 gives per 0.25 and a right
        /// margin of 150.
        /// </summary>
        private void SpeedSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.SpeedSlider_ValueChangedEventHandler(sender, e);

            double per = this.SpeedSlider.Value / 20;
            int w = (int)(imgSp.Width - imgSp.Width * per);
            imgSp.Margin = new Thickness(0, 1, w, 1);
        }

        #region Keyboard shortcut
        private void mainWin_KeyDown(object sender, KeyEventArgs e)
        {
            // Shortcuts act only while this window is active. Only the Left/D and Right/F
            // shortcuts mark the key as handled.
            if (IsActive)
            {
                if (e.Key == Key.Left || e.Key == Key.D)
                {
                    btnPrevious_Click(null, null);
                    e.Handled = true;
                }
                else if (e.Key == Key.Right || e.Key == Key.F)
                {
                    btNext_Click(null, null);
                    e.Handled = true;
                }
                else if (e.Key == Key.M)
                {
                    btPreviousFile_Click(null, null);
                }
                else if (e.Key == Key.N)
                {
                    btNextFile_Click(null, null);
                }
                else
                {
                    return;
                }
            }
        } //eof mainWin_KeyDown

        /// <summary>
        /// Space toggles by checking which button is visible, so the button state must match the
        /// playback state. The key is not marked handled.
        /// </summary>
        private void mainWin_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                if (btPlay.Visibility == Visibility.Visible)
                {
                    btPlay_Click(null, null);
                }
                else
                {
                    btPause_Click(null, null);
                }
            }
        }


        /// <summary>
        /// Moves the thumb straight to the clicked point instead of stepping toward it.
        /// </summary>
        private void Slider_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Slider s = sender as Slider;

            Point p = e.GetPosition(s);
            //获取s上鼠标的坐标位置

            double newValue = p.X / (s.ActualWidth / (s.Maximum - s.Minimum));
            //ActualWidth是实际宽度，而Width就是这个空间设计时能够的最大宽度，注意两种概念宽度可能不一样
            //用鼠标的X位置除一个比值（每个单位长度的值）得到Slider滑块新的位置
            if (s == MDmediaSlider)
            {
                // The host is told about the press before Value is set, so it is notified ahead of
                // the ValueChanged that this jump raises.
                MouseLeftDownHandler(sender, e); //处理Slider左键Down，制止鼠标无限停滞
            }
            // Setting Value raises ValueChanged, which reaches the host through the value-changed
            // event for that slider.
            s.Value = newValue;
            //设置Slider滑块的数值等于它的新位置
        }

        private void volumeSlider_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// In the preview phase, setting Handled stops the slider's own arrow-key stepping. Only
        /// this code's action takes effect.
        /// </summary>
        private void Slider_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Slider s = sender as Slider;

            switch (e.Key)
            {
                case Key.Left:
                    // The volume moves in steps of 10 and is clamped to the range 0 to 100. For
                    // example, 95 plus 10 becomes 100.
                    if (s == volumeSlider)
                    {
                        volumeSlider.Value -= 10;
                        if (volumeSlider.Value < 0)
                        {
                            volumeSlider.Value = 0;
                        }
                        e.Handled = true;
                    }
                    else if (s == MDmediaSlider)
                    {
                        // On the position slider the arrow keys seek through the Previous handler
                        // instead of moving the thumb.
                        btnPrevious_Click(null, null);
                        e.Handled = true;
                    }
                    break;
                case Key.Right:
                    if (s == volumeSlider)
                    {
                        volumeSlider.Value += 10;
                        if (volumeSlider.Value > 100)
                        {
                            volumeSlider.Value = 100;
                        }
                        e.Handled = true;
                    }
                    else
                        if (s == MDmediaSlider)
                        {
                            // Right arrow on the position slider seeks through the Next handler.
                            btNext_Click(null, null);
                            e.Handled = true;
                        }
                    break;
                case Key.Up:
                default:
                    //Don't Care
                    break;
            }
            #endregion
        }

        /// <summary>
        /// Only releases on the position slider are passed to the host, pairing with the press
        /// event raised in the button-down handler.
        /// </summary>
        private void Slider_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Slider s = sender as Slider;

            if (s == MDmediaSlider)
            {
                MouseLeftUpHandler(sender, e);
            }
        }


    }
}
