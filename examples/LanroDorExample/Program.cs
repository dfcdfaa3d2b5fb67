// The host's part: a window with a LanroDor graph control, its axes, a logged graph, markers and
// a table of the graph's values. It runs on Windows only.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IXRIRIO.LanroDor;

namespace LanroDorExample
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            // The application comes first: it registers the pack URIs that the controls load their
            // cursors from.
            var application = new Application();
            var lanroDor = new CIGfWPF { comment = "A damped oscillation, logged every 10 ms" };

            var xAxe = new CXAxe { axeName = "Time", axeUnit = "s" };
            xAxe.axeCore.absoluteRange = 10;
            xAxe.axeCore.currentRange = 10;
            xAxe.axeCore.minimumRange = 0.1;
            var yAxe = new CYAxe { axeName = "Amplitude", axeUnit = "V" };
            yAxe.axeCore.absoluteMin = -1;
            yAxe.axeCore.absoluteRange = 2;
            yAxe.axeCore.currentMin = -1;
            yAxe.axeCore.currentRange = 2;
            yAxe.axeCore.minimumRange = 0.01;
            lanroDor.XAxes.Add(xAxe);
            lanroDor.YAxes.Add(yAxe);

            var dataCore = new CLoggingDataCore();
            for (int i = 0; i <= 1000; i++)
            {
                double t = i / 100.0;
                dataCore.graphPoints.Add(new TGraphPoint(t, Math.Exp(-t / 4) * Math.Sin(2 * Math.PI * t), true));
            }
            var graph = new CPointLineGraph
            {
                dataCore = dataCore,
                graphName = "Signal",
                graphShortName = "U",
                foreground = Brushes.SteelBlue,
                xAxeCore = xAxe.axeCore,
                yAxeCore = yAxe.axeCore
            };

            // Clicks with the select tool set markers that show the graph's values.
            var markerPanel = new CXMarkMainGraphPanel();
            lanroDor.foregroundMainGraphPanel = markerPanel;
            markerPanel.Children.Add(graph);

            var valueTable = new CValueTableControl();
            valueTable.refreshRows(new IValueTableGraph[] { graph });

            var tabs = new TabControl();
            tabs.Items.Add(new TabItem { Header = "Graph", Content = lanroDor });
            tabs.Items.Add(new TabItem { Header = "Values", Content = valueTable });

            application.Run(new Window { Title = "LanroDor example", Width = 900, Height = 600, Content = tabs });
        }
    }
}
