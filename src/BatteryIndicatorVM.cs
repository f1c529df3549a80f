using Contract.BatteryLib;
using Contract.Common;
using Ixtelin.Synapse3.Common;
using Ixtelin.Synapse3.Logging;
using Ixtelin.Synapse3.ViewModelCommon;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Ixtelin.Synapse3.BatteryIndicatorVM
{
    /// <summary>
    /// Shows the battery level as one of eleven canvases, from 0 to 100 percent in ten-percent
    /// steps. It animates the level while charging and refreshes on timers and when the theme
    /// changes.
    /// </summary>
    public class BatteryIndicatorVM : ObservableObjectModel
    {
        private Visibility chargingVisibility = Visibility.Collapsed;

        private Visibility zeroPercentageCanvasVisibility = Visibility.Collapsed;
        private Visibility tenPercentageCanvasVisibility = Visibility.Collapsed;
        private Visibility twentyPercentageCanvasVisibility = Visibility.Collapsed;
        private Visibility thirtyPercentageCanvasVisibility = Visibility.Collapsed;
        private Visibility fourtyPercentageCanvasVisibility = Visibility.Collapsed;
        private Visibility fiftyPercentageCanvasVisibility = Visibility.Collapsed;
        private Visibility sixtyPercentageCanvasVisibility = Visibility.Collapsed;
        private Visibility seventyPercentageCanvasVisibility = Visibility.Collapsed;
        private Visibility eightyPercentageCanvasVisibility = Visibility.Collapsed;
        private Visibility ninetyPercentageCanvasVisibility = Visibility.Collapsed;
        private Visibility hundredPercentageCanvasVisibility = Visibility.Collapsed;

        public Visibility ZeroPercentageCanvasVisibility
        {
            get
            {
                return zeroPercentageCanvasVisibility;
            }

            set
            {
                zeroPercentageCanvasVisibility = value;

                OnPropertyChanged("ZeroPercentageCanvasVisibility");
            }
        }
        public Visibility TenPercentageCanvasVisibility
        {
            get
            {
                return tenPercentageCanvasVisibility;
            }

            set
            {
                tenPercentageCanvasVisibility = value;

                OnPropertyChanged("TenPercentageCanvasVisibility");
            }
        }
        public Visibility TwentyPercentageCanvasVisibility
        {
            get
            {
                return twentyPercentageCanvasVisibility;
            }

            set
            {
                twentyPercentageCanvasVisibility = value;

                OnPropertyChanged("TwentyPercentageCanvasVisibility");
            }
        }
        public Visibility ThirtyPercentageCanvasVisibility
        {
            get
            {
                return thirtyPercentageCanvasVisibility;
            }

            set
            {
                thirtyPercentageCanvasVisibility = value;

                OnPropertyChanged("ThirtyPercentageCanvasVisibility");
            }
        }
        public Visibility FourtyPercentageCanvasVisibility
        {
            get
            {
                return fourtyPercentageCanvasVisibility;
            }

            set
            {
                fourtyPercentageCanvasVisibility = value;

                OnPropertyChanged("FourtyPercentageCanvasVisibility");
            }
        }
        public Visibility FiftyPercentageCanvasVisibility
        {
            get
            {
                return fiftyPercentageCanvasVisibility;
            }

            set
            {
                fiftyPercentageCanvasVisibility = value;

                OnPropertyChanged("FiftyPercentageCanvasVisibility");
            }
        }
        public Visibility SixtyPercentageCanvasVisibility
        {
            get
            {
                return sixtyPercentageCanvasVisibility;
            }

            set
            {
                sixtyPercentageCanvasVisibility = value;
                OnPropertyChanged("SixtyPercentageCanvasVisibility");
            }
        }
        public Visibility SeventyPercentageCanvasVisibility
        {
            get
            {
                return seventyPercentageCanvasVisibility;
            }

            set
            {
                seventyPercentageCanvasVisibility = value;

                OnPropertyChanged("SeventyPercentageCanvasVisibility");
            }
        }
        public Visibility EightyPercentageCanvasVisibility
        {
            get
            {
                return eightyPercentageCanvasVisibility;
            }

            set
            {
                eightyPercentageCanvasVisibility = value;

                OnPropertyChanged("EightyPercentageCanvasVisibility");
            }
        }
        public Visibility NinetyPercentageCanvasVisibility
        {
            get
            {
                return ninetyPercentageCanvasVisibility;
            }

            set
            {
                ninetyPercentageCanvasVisibility = value;
                OnPropertyChanged("NinetyPercentageCanvasVisibility");
            }
        }
        public Visibility HundredPercentageCanvasVisibility
        {
            get
            {
                return hundredPercentageCanvasVisibility;
            }

            set
            {
                hundredPercentageCanvasVisibility = value;
                OnPropertyChanged("HundredPercentageCanvasVisibility");
            }
        }

        #region Variables

        private Battery state;
        private volatile uint charging;

        private string batteryPercentage;
        private DispatcherTimer dispatcherTimer;
        private DispatcherTimer animationDispatcherTimer;

        #endregion
        
        #region Properties

        public Battery State
        {
            get { return state; }
            set
            {
                state = value;
                OnPropertyChanged("State");
            }
        }

        public string BatteryPercentage
        {
            get { return batteryPercentage; }

            set
            {
                batteryPercentage = value;
                OnPropertyChanged("BatteryPercentage");
            }
        }

        public Visibility ChargingVisibility
        {
            get
            {
                return chargingVisibility;
            }

            set
            {
                chargingVisibility = value;
                OnPropertyChanged("ChargingVisibility");
            }
        }

        public ICommand LoadedCommand { get; set; }

        public ICommand UnLoadedCommand { get; set; }

        #endregion

        #region Constructor

        public BatteryIndicatorVM()
        {
            Initialize();
        }

        #endregion

        private void Initialize()
        {
            LoadedCommand = new RelayCommand(Loaded);
            UnLoadedCommand = new RelayCommand(Unloaded);
        }

        private void Unloaded(object obj)
        {
            // Unsubscribing matters because ThemeChange is static. Without it, the event would
            // keep this view model alive and keep reloading it after its view is gone. The timers
            // are stopped for the same reason: the dispatcher holds them while they run.
            UtilityFunctions.ThemeChange -= UtilityFunctions_ThemeChange;
            StopTimers();
        }

        private async void Loaded(object obj)
        {
            // The subscription lives only while the view is loaded. The first Loaded loads no
            // reading, so the gauge stays blank until a theme change or an outside call to
            // LoadBattery. A Loaded after an Unloaded reloads the reading shown before, which
            // starts its timers again.
            UtilityFunctions.ThemeChange += UtilityFunctions_ThemeChange;
            if (State != null)
            {
                await LoadBattery();
            }
        }

        private async void UtilityFunctions_ThemeChange(SynapseUiTheme obj)
        {
            // A theme change stops both timers and reloads the reading, so the gauge is drawn
            // again with a new set of timers.
            StopTimers();
            await LoadBattery();
        }

        /// <summary>
        /// Battery AutoClosing correction timer if at any point it gets in
        /// charging mode even if it is not getting charged
        /// </summary>
        private async void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            await LoadBattery(true);
        }
        /// <summary>
        /// Battery Animation When Its getting charged
        /// </summary>
        private void animationDispatcherTimer_Tick(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                ChargingVisibility = Visibility.Visible;
                // The step shown now is hidden before moving on, so only one level canvas is
                // visible at a time. The "_" prefix matches the case labels in SetCanvasVisibility.
                SetCanvasVisibility("_" + charging, Visibility.Collapsed);

                charging += 10;

                if (charging > 100)
                {
                    // Integer division drops the units digit, so after passing 100 the sweep
                    // restarts at the real level's ten-percent step. For example, 67 percent gives
                    // 67 / 10 * 10 = 60, and the animation loops 60, 70, 80, 90, 100, then back to
                    // 60.
                    charging = State.BatteryPercentage / 10 * 10;
                }
                SetCanvasVisibility("_" + charging, Visibility.Visible);
            }));
        }

        /// <summary>
        /// Both timers are set to null after they stop, so the null checks in ProcessBatteryDetails
        /// treat them as not running and start fresh ones.
        /// </summary>
        public void StopTimers()
        {
            if (dispatcherTimer != null)
            {
                dispatcherTimer.Stop();
            }
            if (animationDispatcherTimer != null)
            {
                animationDispatcherTimer.Stop();
            }
            dispatcherTimer = null;
            animationDispatcherTimer = null;
        }

        public async Task LoadBattery(bool isFromTimer = false)
        {
            // The work runs on the UI dispatcher because it sets bound properties and creates
            // DispatcherTimers. The lambda is async void, so awaiting BeginInvoke only waits until
            // the battery request starts, not until the reading has been processed.
            await Application.Current.Dispatcher.BeginInvoke((Action)(async () =>
            {
                try
                {
                    var battery = await new BatteryClient().GetByDeviceHandle(((Device)ApplicationSetting.GetApplicationSettingInstance().CurrentDevice).Handle);

                    // Timer ticks keep their running timers. Every other caller clears both timers
                    // once the reading has come, so ProcessBatteryDetails starts a new set that
                    // matches the new state, and a failed reading leaves the running timers be.
                    if (!isFromTimer)
                    {
                        StopTimers();
                    }

                    ProcessBatteryDetails(battery);

                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Error in BatteryDetails" + ex);
                }
            }), null);
        }

        private void ProcessBatteryDetails(Battery objBattery)
        {
            // This field stores the level step that is shown, and the animation tick moves it
            // forward. It is volatile because the tick and the reload both write to it.
            charging = objBattery.BatteryPercentage;
            State = objBattery;
            if (objBattery.BatteryState == BatteryState.Charging)
            {
                ChargingVisibility = Visibility.Visible;
            }
            else if (objBattery.BatteryState == BatteryState.Discharging)
            {
                ChargingVisibility = Visibility.Collapsed;
            }
            // Rounds the reading down to a ten-percent step, because only multiples of ten have a
            // canvas. For example, 47 becomes 40, and 100 stays 100.
            charging = (charging / 10) * 10;

            // Every canvas is collapsed first, so a step left visible by the animation or by an
            // earlier reading does not stay on screen next to the new one.
            SetAllCanvasCollapsed();
            SetCanvasVisibility("_" + charging, Visibility.Visible);
            BatteryPercentage = string.Format(" {0}%", objBattery.BatteryPercentage);

            if (State.BatteryState == BatteryState.Charging)
            {
                // A reload from the refresh timer while charging finds the animation still
                // enabled, so no second pair of timers is started. A reload that did not come from
                // the timer has already cleared both timers in LoadBattery, and the 15-minute
                // refresh left by a discharging reading is cleared here, so both are recreated.
                if (animationDispatcherTimer == null || !animationDispatcherTimer.IsEnabled)
                {
                    StopTimers();
                    charging = (charging / 10) * 10;
                    // While charging, the reading is refreshed every 30 seconds. This also catches
                    // a device that stays in charging mode after it is no longer being charged.
                    StartDispatcherTimer(0, 0, 30);
                    // Moves the charging animation forward one step every 500 ms.
                    StartAnimationDispatcherTimer(0, 0, 0, 0, 500);
                }
            }
            else if (State.BatteryState == BatteryState.Discharging)
            {
                if (animationDispatcherTimer != null)
                {
                    // The charging animation and its 30-second refresh are switched off when the
                    // device is discharging, so the 15-minute refresh below starts in their place.
                    // A state that is neither charging nor discharging changes no timer and
                    // leaves ChargingVisibility as it was.
                    StopTimers();
                }
                if (dispatcherTimer == null || !dispatcherTimer.IsEnabled)
                {
                    charging = (charging / 10) * 10;
                    // While discharging, the reading is refreshed every 15 minutes.
                    StartDispatcherTimer(0, 15, 0);
                }
            }
        }

        private void SetAllCanvasCollapsed()
        {
            // Covers the eleven steps from 0 to 100 in tens. These are the only keys
            // SetCanvasVisibility handles.
            for (uint i = 0; i <= 100; i = i + 10)
            {
                SetCanvasVisibility("_" + i, Visibility.Collapsed);
            }
        }

        private void StartAnimationDispatcherTimer(int days, int hr, int min, int sec, int milliseconds)
        {
            animationDispatcherTimer = new DispatcherTimer();
            animationDispatcherTimer.Tick += animationDispatcherTimer_Tick;
            animationDispatcherTimer.Interval = new TimeSpan(days, hr, min, sec, milliseconds);
            animationDispatcherTimer.Start();
        }

        private void StartDispatcherTimer(int hr, int min, int sec)
        {
            dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Tick += dispatcherTimer_Tick;
            dispatcherTimer.Interval = new TimeSpan(hr, min, sec);
            dispatcherTimer.Start();
        }
        /// <summary>
        /// Set Battery Level based on percentage
        /// </summary>
        private void SetCanvasVisibility(string batteryPercentage, Visibility visibilityToBeSet)
        {
            // Values that are not a multiple of ten, or that are above 100, match no case and
            // change nothing.
            switch (batteryPercentage)
            {
                case "_0":
                    ZeroPercentageCanvasVisibility = visibilityToBeSet;
                    break;
                case "_10":
                    TenPercentageCanvasVisibility = visibilityToBeSet;
                    break;
                case "_20":
                    TwentyPercentageCanvasVisibility = visibilityToBeSet;

                    break;
                case "_30":
                    ThirtyPercentageCanvasVisibility = visibilityToBeSet;

                    break;
                case "_40":
                    FourtyPercentageCanvasVisibility = visibilityToBeSet;

                    break;
                case "_50":
                    FiftyPercentageCanvasVisibility = visibilityToBeSet;
                    break;
                case "_60":
                    SixtyPercentageCanvasVisibility = visibilityToBeSet;
                    break;
                case "_70":
                    SeventyPercentageCanvasVisibility = visibilityToBeSet;
                    break;
                case "_80":
                    EightyPercentageCanvasVisibility = visibilityToBeSet;
                    break;
                case "_90":
                    NinetyPercentageCanvasVisibility = visibilityToBeSet;
                    break;
                case "_100":
                    HundredPercentageCanvasVisibility = visibilityToBeSet;
                    break;
            }
        }
    }
}
