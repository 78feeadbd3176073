/*
 * Shows a three-part bar whose segment widths follow two thumbs: width before the lower thumb,
 * between the thumbs, and from the upper thumb to the maximum. Each ValueChanged handler keeps the
 * lower thumb at or below the upper one and redraws. SetSliderValue turns percentage pairs into 5
 * % slider steps. A mouse press remembers a thumb's value, and the release asks for confirmation
 * and restores that value if the answer is No.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using System.Windows.Input;

namespace Lorvotro.BlackBox
{
    /// <summary>
    /// UC_RangeSlider_A10.xaml에 대한 상호 작용 논리
    /// lowerSlider : manual event, upperSlider : manual + parking event, the rest : auto event (one step 5 %)
    /// </summary>
    public partial class UC_RangeSlider_A10 : UserControl
    {
        Rectangle rect1 = new Rectangle();
        Rectangle rect2 = new Rectangle();
        Rectangle rect3 = new Rectangle();

        /// <summary>
        /// Value the pressed slider had at mouse-down. It is restored if the change is declined.
        /// </summary>
        double oldValue;

        public UC_RangeSlider_A10()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(UC_RangeSlider_Loaded);
        }

        //Grid에 사각형 그림.
        double[] rangeLen = new double[21]; // 20 등분, 넓이, 균등하게 배치
        private void UC_RangeSlider_Loaded(object sender, RoutedEventArgs e)
        {
            lowerSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(lowerSlider_ValueChanged);
            upperSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(upperSlider_ValueChanged);

            for (int i = 0; i < 21; i++)
            {
                // Entry i is the pixel width for slider step i: 0, 19, 38 and so on, up to 380 for
                // step 20.
                rangeLen[i] = i * 19;
            }

            rect1.Fill = new SolidColorBrush(Color.FromRgb(0x5C, 0xC6, 0x26)); // 녹색
            rect2.Fill = new SolidColorBrush(Color.FromRgb(0xec, 0x7b, 0x15)); // 주황색
            rect3.Fill = new SolidColorBrush(Color.FromRgb(0x15, 0x7b, 0xec)); // 파란색

            rect1.Height = rect2.Height = rect3.Height = 20;
            rect1.HorizontalAlignment = rect2.HorizontalAlignment = rect3.HorizontalAlignment = HorizontalAlignment.Left;

            // Adds the rectangles only once, even if Loaded fires again.
            if (gridDrawRectangle.Children.Count == 0)
            {
                gridDrawRectangle.Children.Add(rect1);
                gridDrawRectangle.Children.Add(rect2);
                gridDrawRectangle.Children.Add(rect3);
            }

            DrawRectangle();
        }

        // 그리드 공간 : 슬라이더 변량 = 사각형 길이 : 그리드 공간의 길이
        private void DrawRectangle()
        {
            // Slider values are truncated to indexes, so they must stay within 0..20. For example,
            // lower 8, upper 14 and maximum 20 give widths 152, 114 and 114, with margins 152 and
            // 266.
            rect1.Width = rangeLen[(int)lowerSlider.Value];
            rect2.Width = rangeLen[(int)upperSlider.Value] - rect1.Width;
            rect3.Width = rangeLen[(int)upperSlider.Maximum] - rangeLen[(int)upperSlider.Value];

            rect2.Margin = new Thickness(rect1.Width, 0, 0, 0);
            rect3.Margin = new Thickness(rect1.Width + rect2.Width, 0, 0, 0);
        }

        private string GetResourceString(string strID)
        {
            return (String)FindResource(strID);
        }

        private void lowerSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Assigning the value re-raises this handler with a value that no longer exceeds the
            // other thumb, so the second call only redraws.
            if (e.NewValue > upperSlider.Value)
                lowerSlider.Value = upperSlider.Value;

            DrawRectangle();
        }

        private void upperSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (e.NewValue < lowerSlider.Value)
                upperSlider.Value = lowerSlider.Value;

            DrawRectangle();
        }

        public void SetSliderValue(uint park_Value, uint auto_Value)
        {
            // upper first at its maximum, so that the lower thumb is not held back by the old upper one
            upperSlider.Value = upperSlider.Maximum;
            // The arithmetic is unsigned, so park_Value plus auto_Value must not exceed 100. For
            // example, park 20 and auto 30 give lower 10 and upper 14.
            lowerSlider.Value = (100 - park_Value - auto_Value) / 5.0;
            upperSlider.Value = (100 - auto_Value) / 5.0;
        }

        private void slider_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            oldValue = ((Slider)sender).Value;
        }

        private void slider_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show(GetResourceString("STR_BB_MSG_STRING_9"), "", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.No)
                ((Slider)sender).Value = oldValue;
        }
    }
}
