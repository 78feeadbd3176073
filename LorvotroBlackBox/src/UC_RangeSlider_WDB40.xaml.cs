/*
 * Draws a two-color bar under a slider: a green rectangle as wide as the slider value and an
 * orange one filling the rest up to the width for the slider's Maximum. Widths come from a lookup
 * table of 19-unit steps built on Loaded, and every value change recomputes both widths and
 * margins. Callers set the position from a movie value divided by 5, and a mouse drag is confirmed
 * by a Yes/No prompt that can roll it back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using System.Windows.Input;
using System.Windows.Media.Effects;

namespace Lorvotro.BlackBox
{
    /// <summary>
    /// UC_RangeSlider_WDB40.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UC_RangeSlider_WDB40 : UserControl
    {
        Rectangle rect1 = new Rectangle();
        Rectangle rect2 = new Rectangle();

        double oldUpper;
        double oldLower;

        public UC_RangeSlider_WDB40()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(UC_RangeSlider_Loaded);
        }

        //Grid에 사각형 그림.
        double[] rangeLen = new double[21]; // 20 등분, 넓이, 균등하게 배치
        private void UC_RangeSlider_Loaded(object sender, RoutedEventArgs e)
        {
            lowerSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(lowerSlider_ValueChanged);

            int ii = 0;
            // Fills the table with i * 19, so index 0 is 0, index 5 is 95 and index 20 is 380;
            // slider values are truncated to int to index it.
            for (int i = 0; i < 21; i++)
            {
                rangeLen[i] = ii;
                ii = ii + 19;
            }

            rect1.Fill = new SolidColorBrush(Color.FromRgb(0x5C, 0xC6, 0x26)); // 녹색
            rect2.Fill = new SolidColorBrush(Color.FromRgb(0xec, 0x7b, 0x15)); // 주황색

            // 그리드 공간속에 여러개의 사각형 겹치기
            rect1.Height = rect2.Height = 20;
            rect1.Width = rect2.Width = 0;

            rect1.Margin = rect2.Margin = new Thickness(0, 0, 0, 0);

            rect1.HorizontalAlignment = HorizontalAlignment.Left;
            rect2.HorizontalAlignment = HorizontalAlignment.Left;

            // 그리드 공간 : 슬라이더 변량 = 사각형 길이 : 그리드 공간의 길이
            rect1.Width = rangeLen[(int)lowerSlider.Value];
            // Orange width is the full length minus the green part, e.g. value 5 with a Maximum of
            // 20 gives 95 and 380 - 95 = 285.
            rect2.Width = rangeLen[(int)lowerSlider.Maximum] - rect1.Width;

            // Both rectangles are left-aligned in one grid cell, so rect2's left margin pushes it
            // past rect1 and they sit side by side.
            rect1.Margin = new Thickness(0, 0, rect2.Width, 0);
            rect2.Margin = new Thickness(rect1.Width, 0, 0, 0);

            // Keeps the rectangles from being added again if Loaded fires twice, since an element
            // can have only one parent.
            if (gridDrawRectangle.Children.Count == 0)
            {
                gridDrawRectangle.Children.Add(rect1);
                gridDrawRectangle.Children.Add(rect2);
            }
        }

        private string GetResourceString(string strID)
        {
            return (String)FindResource(strID);
        }

        private void lowerSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Assigning Value here raises ValueChanged again, so the nested call redraws with the
            // clamped value and the slider stays within 1 to 19.
            if (e.NewValue < 1)
                lowerSlider.Value = 1;

            if (e.NewValue > 19)
                lowerSlider.Value = 19;

            rect1.Width = rangeLen[(int)lowerSlider.Value];
            rect2.Width = rangeLen[(int)lowerSlider.Maximum] - rect1.Width;

            rect1.Margin = new Thickness(0, 0, rect2.Width, 0);
            rect2.Margin = new Thickness(rect1.Width, 0, 0, 0);
        }

        /// <summary>
        /// Maps a movie value to slider units by dividing by 5, e.g. 52 becomes 10.4, whose green
        /// width uses index 10 (190).
        /// </summary>
        public void SetSliderValue(uint movie_Value, uint event_Value)
        {
            // 무비가 이벤트 보다 작은 경우는 없다.
            // 삭제할때 무비만 재생목록에서 지워지기 때문이다.
            // 이벤트는 무비의 앞선 부분을 지우고 이벤트의 뒷부분은 삭제하지 않는다.

            if (lowerSlider.Value * 5.0 <= movie_Value)
                lowerSlider.Value = movie_Value / 5.0;
            else
                lowerSlider.Value = movie_Value / 5.0;
        }

        private void lowerSlider_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            oldLower = lowerSlider.Value;
        }

        private void lowerSlider_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // On No, the value captured at mouse down is restored, which runs ValueChanged again
            // and redraws the bar.
            MessageBoxResult result = MessageBox.Show(GetResourceString("STR_BB_MSG_STRING_9"), "", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.No)
                lowerSlider.Value = oldLower;
        }
    }
}
