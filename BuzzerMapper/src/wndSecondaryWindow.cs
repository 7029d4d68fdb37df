using System;
using System.Windows;

namespace BuzzerMapper
{
    /// <summary>
    /// Interaction logic for wndSecondaryWindow.xaml
    /// </summary>
    public partial class wndSecondaryWindow : Window
    {
        private static wndSecondaryWindow _instance;
        /// <summary>
        /// Never null: the constructor stores itself in _instance, so later reads reuse this window
        /// until it closes.
        /// </summary>
        public static wndSecondaryWindow Instance { get { return _instance ?? new wndSecondaryWindow(); } }

        private wndSecondaryWindow()
        {
            InitializeComponent();
            _instance = this;
            this.Loaded += (S, E) =>
            {
                // Left is moved first so that maximizing fills the second screen.
                if (Program.Instance.TwoMonitorSystem && Properties.Settings.Default.twoMonitorMode)
                {
                    // Adjust the left coordinate of the window
                    // so that it starts at the beginning of
                    // the second monitor.
                    this.Left = System.Windows.Forms.Screen.AllScreens[1].Bounds.Left;

                    // This code causes the window to take up
                    // the second monitor fully.
                    this.WindowState = System.Windows.WindowState.Maximized;
                }
            };
        }

        protected override void OnClosed(EventArgs e)
        {

            // A closed window cannot be shown again, so the next Instance read builds a new one.
            _instance = null;

            base.OnClosed(e);
        }

    }
}
