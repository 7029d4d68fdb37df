/*
 * Starts the WPF app around the one shared Program instance. It builds a TransceiverPanel for
 * every entry in CurrentMap.BuzzMap, stacks them in a main window that sizes itself to its
 * content, and shows wndSecondaryWindow.Instance when the app starts.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BuzzerMapper.UI;

namespace BuzzerMapper
{
    public class Program
    {
        public static Program Instance { get; } = new Program();

        public BuzzerMap CurrentMap { get; } = new BuzzerMap();

        public bool TwoMonitorSystem => System.Windows.Forms.Screen.AllScreens.Length > 1;

        [STAThread]
        public static void Main()
        {
            // Closing the main window ends the app even while the secondary window is still open.
            Application App = new Application { ShutdownMode = ShutdownMode.OnMainWindowClose };

            // Each panel's DataContext is its index into BuzzMap.
            StackPanel Panels = new StackPanel();
            Enumerable.Range(0, Instance.CurrentMap.BuzzMap.Count).ToList()
                .ForEach(Index => Panels.Children.Add(new TransceiverPanel { DataContext = Index }));

            App.Startup += (S, E) => wndSecondaryWindow.Instance.Show();
            App.Run(new Window { Title = "BuzzerMapper", Content = Panels, SizeToContent = SizeToContent.WidthAndHeight });
        }
    }
}
