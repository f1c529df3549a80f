using Contract.Common;
using Ixtelin.Synapse3.BatteryIndicatorVM;
using Ixtelin.Synapse3.Common;
using System;
using System.Windows;

namespace BatteryIndicatorExample
{
    /// <summary>
    /// Does a host's part for the battery indicator, printing each property change in place of a
    /// view. The first argument is the handle of the device to show.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            var application = new Application();
            ApplicationSetting.GetApplicationSettingInstance().CurrentDevice = new Device { Handle = uint.Parse(args[0]) };
            var viewModel = new BatteryIndicatorVM();
            viewModel.PropertyChanged += (sender, e) => Console.WriteLine("{0}: {1}", e.PropertyName, sender.GetType().GetProperty(e.PropertyName).GetValue(sender));
            viewModel.LoadedCommand.Execute(null);
            application.Startup += async (sender, e) => await viewModel.LoadBattery();
            application.Run();
        }
    }
}
