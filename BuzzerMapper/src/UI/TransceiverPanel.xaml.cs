/*
 * Shows one buzzer's map entry: on load it takes DataContext as the buzzer index, binds the text
 * box two-way to that BuzzMap entry, and sets a one-based header.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BuzzerMapper.UI
{
    /// <summary>
    /// Interaction logic for TransceiverPanel.xaml
    /// </summary>
    public partial class TransceiverPanel : Border
    {
        #region Constructors & Destructors
        public TransceiverPanel()
        {
            InitializeComponent();

            Loaded += (S, E) =>
            {
                // The index goes straight into the path text, so index 2 binds
                // CurrentMap.BuzzMap[2], and each keystroke writes back to the map.
                BindingOperations.SetBinding(
                    _tboxBuzzString,
                    TextBox.TextProperty,
                    new Binding("CurrentMap.BuzzMap[" + DataContext + "]")
                    {
                        Source = Program.Instance,
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });

                // DataContext must be an int here, or the cast throws; index 0 shows as "Buzzer
                // 1".
                _tblockTransceiverHeader.Text = "Buzzer " + (1 + (int)DataContext);
            };
        }

        #endregion //Constructors

    }
}
