using SkySonde_Processor.DataModels;
using SkySonde_Processor.Messaging;
using System.Windows.Forms;
using System.Collections.Generic;

namespace SkySonde_Processor.Controllers
{
    /// <summary>
    /// Controller for RS92 radiosonde data. SetupGUI fills the menus with MessageNames constants,
    /// and those same strings come back through ProcessMessage. Every entry added there needs a
    /// matching case in PlotsMenuHandler or OptionsMenuHandler.
    /// </summary>
    public class RS92Controller : ControllerContainer
    {
        protected DataModels.DataSet dataSet;
        protected DataModels.RS92Data rs92Data;
        protected AbstractController.SetProgressDelegate setProgress;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dataSet"></param>
        /// <param name="displayGUI"></param>
        /// <param name="setProgress"></param>
        public RS92Controller(DataModels.DataSet dataSet, IDisplayGUI displayGUI, AbstractController.SetProgressDelegate setProgress) : base(dataSet, displayGUI)
        {
            this.dataSet = dataSet;
            // rs92Data is built over the same DataSet the plots and the map read from. The column
            // indexes it exposes are positions within that DataSet's rows.
            rs92Data = new RS92Data(dataSet);
            this.setProgress = setProgress;
        }

        /// <summary>
        /// Run the initial calculations for the RS92 data
        /// </summary>
        public override void InitialCalculations()
        {
            rs92Data.InitialCalculations();
        }

        /// <summary>
        /// Show the default plot (temperature)
        /// </summary>
        public override void ShowDefaultPlot()
        {
            // This goes through the same handler as a menu click, so the default plot is cleared,
            // built and refreshed exactly as if RS92 Temperature had been chosen.
            PlotsMenuHandler(MessageNames.PLOT_RS92_TEMPERATURE);
        }


        /// <summary>
        /// Updates the information displayed to the user in the 
        /// </summary>
        public override void UpdateGUIInformationDisplays()
        {
            // nothing to do here for the RS92 radiosonde data
        }

        /// <summary>
        /// Setup the Graphical User Interface
        /// </summary>
        public override void SetupGUI()
        {
            // do not need to worry about these in general since we can't adjust them (they are from the radiosonde and GPS)
            displayGUI.EnableOzoneAdjustmentsBox(false);
            displayGUI.EnablePressureAdjustmentsBox(false);

            // set the plotting data (go with humidity vs altitude)
            displayGUI.SetPlottingDataSelections(dataSet,dataSet.HeaderDict.GetHeaderFieldNames(),
                                                  dataSet.HeaderDict.GetHeaderFieldUnits(),dataSet.HeaderDict.GetHeaderFieldFlagTypes(),
                                                  rs92Data.HumidityIndex,rs92Data.GeopotAltitudeIndex);


            // Set up the Plots Menu
            displayGUI.ClearMenuItems();
            // ClearMenuItems above must run before these adds, or items already in the menus would
            // stay alongside them. Each name is both the menu text and the key that comes back as
            // message.MessageName.
            displayGUI.AddPlotsMenuItem("RS92",System.Drawing.Color.Black,MessageNames.PLOT_RS92_PRESSURE);
            displayGUI.AddPlotsMenuItem("RS92",System.Drawing.Color.Orange,MessageNames.PLOT_RS92_TEMPERATURE);
            displayGUI.AddPlotsMenuItem("RS92",System.Drawing.Color.Blue,MessageNames.PLOT_RS92_HUMIDITY);
            displayGUI.AddPlotsMenuItem("RS92",System.Drawing.Color.DarkBlue,MessageNames.PLOT_RS92_FROSTPOINT);
            displayGUI.AddPlotsMenuItem("RS92",System.Drawing.Color.Green,MessageNames.PLOT_RS92_WIND_SPEED);
            displayGUI.AddPlotsMenuItem("RS92",System.Drawing.Color.DarkGreen,MessageNames.PLOT_RS92_WIND_DIRECTION);
            displayGUI.AddPlotsMenuItem("RS92",System.Drawing.Color.Purple,MessageNames.PLOT_RS92_LAT_LON);
            displayGUI.AddPlotsMenuItem("RS92",System.Drawing.Color.Black,MessageNames.PLOT_RS92_PRESSURE_COMPARISON);
            displayGUI.AddPlotsMenuItem("RS92",System.Drawing.Color.Black,MessageNames.PLOT_RS92_ALTITUDE_COMPARISON);

            // Set up the Information display that runs along the top of the form
            UpdateGUIInformationDisplays();

            // Set up the options menu
            displayGUI.AddOptionsMenuItem(MessageNames.SHOW_FLIGHT_TRAJECTORY_ON_MAP);
        }

        /// <summary>
        /// Main messaging hub. 
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public override bool ProcessMessage(Messaging.Message message)
        {
            // assume we will not process this message
            bool messageHandled = false;

            // for all menu plot items just change the plot
            switch (message.MessageCategoryValue) {
                // Each handler returns false for a name it has no case for, and that becomes the
                // result of this method.
                case MessageCategory.PLOTS_MENU: {
                        messageHandled = PlotsMenuHandler(message.MessageName);
                        break;
                    }
                   
                case MessageCategory.OPTIONS_MENU: {
                        messageHandled = OptionsMenuHandler(message.MessageName);
                        break;
                    }

                // ADJUST_VALUE and OTHER messages leave messageHandled false, so this controller
                // reports them as not handled.
                case MessageCategory.ADJUST_VALUE: {

                        break;
                    }
            }
           
            return messageHandled;
        }

       


        /// <summary>
        /// Handler for a Plot Menu Item selection
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        protected bool PlotsMenuHandler(string name)
        {
            // assume we'll handle this properly
            bool messageHandled = true;

            // clear the existing plot
            PlotControl plot = displayGUI.GetPlotControl();
            // The plot is cleared before the name is checked. An unknown name therefore still
            // leaves an empty plot, which is refreshed below, and the method returns false.
            plot.ClearPlot();

            // plot the requested data
            PlottableData.SeriesSettings settings;

            // Each series is built as (dataSet, legend label, X column index, Y column index). The
            // profile plots put the measured value on X and altitude on Y. This matches SetTitles,
            // which takes (title, X label, Y label).
            switch (name) {
                case MessageNames.PLOT_RS92_PRESSURE: {
                        // set up the initial plot
                        settings = new PlottableData.SeriesSettings(dataSet, "Pressure",
                                                                    rs92Data.PressureIndex,
                                                                    rs92Data.GeopotAltitudeIndex);
                        settings.LineVisible = true;

                        // add the plot and format it
                        plot.AddPlottableData(new PlottableData(settings));
                        plot.SetTitles("RS-92 Pressure", "Pressure [mb]", "Altitude [km]");
                        break;
                    }

                case MessageNames.PLOT_RS92_TEMPERATURE: {
                        // set up the initial plot
                        settings = new PlottableData.SeriesSettings(dataSet, "Temperature",
                                                                    rs92Data.TemperatureIndex,
                                                                    rs92Data.GeopotAltitudeIndex);
                        settings.LineVisible = true;

                        // add the plot and format it
                        plot.AddPlottableData(new PlottableData(settings));
                        plot.SetTitles("RS-92 Temperature", "Temperature [deg C]", "Altitude [km]");
                        break;
                    }

                case MessageNames.PLOT_RS92_HUMIDITY: {
                        // set up the initial plot
                        settings = new PlottableData.SeriesSettings(dataSet, "Humidity",
                                                                    rs92Data.HumidityIndex,
                                                                    rs92Data.GeopotAltitudeIndex);
                        settings.LineVisible = true;

                        // add the plot and format it
                        plot.AddPlottableData(new PlottableData(settings));
                        plot.SetTitles("RS-92 Humidity", "Relative Humidity [%]", "Altitude [km]");
                        break;
                    }

                case MessageNames.PLOT_RS92_FROSTPOINT: {
                        // set up the initial plot
                        settings = new PlottableData.SeriesSettings(dataSet, "Temperature",
                                                                    rs92Data.TemperatureIndex,
                                                                    rs92Data.GeopotAltitudeIndex);
                        settings.LineVisible = true;
                        // The temperature layer gets red shades for ascent and descent so it can
                        // be told apart from the frostpoint layer added next, which keeps the
                        // colors SeriesSettings starts with.
                        settings.AscentColor = System.Drawing.Color.Red;
                        settings.DescentColor = System.Drawing.Color.DarkRed;

                        // add the plot 
                        plot.AddPlottableData(new PlottableData(settings));

                        // another layer 
                        settings = new PlottableData.SeriesSettings(dataSet, "Frostpoint",
                                                                    rs92Data.FrostpointIndex,
                                                                    rs92Data.GeopotAltitudeIndex);
                        settings.LineVisible = true;

                        // add the plot and format it
                        plot.AddPlottableData(new PlottableData(settings));
                        // Legend settings are made only in the two-series plots. The single-series
                        // cases never touch them.
                        plot.SetLegendPosition(ZedGraph.LegendPos.InsideTopRight);
                        plot.SetLegendVisible(true);
                        plot.SetTitles("RS-92 Frostpoint Temperature", "Temperature [deg C]", "Altitude [km]");
                        break;
                    }

                case MessageNames.PLOT_RS92_WIND_SPEED: {
                        // set up the initial plot
                        settings = new PlottableData.SeriesSettings(dataSet, "Wind Speed",
                                                                    rs92Data.WindSpeedIndex,
                                                                    rs92Data.GeopotAltitudeIndex);
                        settings.LineVisible = true;

                        // add the plot and format it
                        plot.AddPlottableData(new PlottableData(settings));
                        plot.SetTitles("RS-92 Wind Speed", "Wind Speed [m/s]", "Altitude [km]");
                        break;
                    }

                case MessageNames.PLOT_RS92_WIND_DIRECTION: {
                        // set up the initial plot
                        settings = new PlottableData.SeriesSettings(dataSet, "Wind Direction",
                                                                    rs92Data.WindDirectionIndex,
                                                                    rs92Data.GeopotAltitudeIndex);
                        settings.LineVisible = true;
                        settings.AscentColor = System.Drawing.Color.Red;
                        settings.DescentColor = System.Drawing.Color.Orange;

                        // add the plot and format it
                        plot.AddPlottableData(new PlottableData(settings));
                        plot.SetTitles("RS-92 Wind Direction", "Wind Direction [deg]", "Altitude [km]");
                        break;
                    }

                case MessageNames.PLOT_RS92_LAT_LON: {
                        // set up the initial plot
                        settings = new PlottableData.SeriesSettings(dataSet, "Latitude vs Longitude",
                                                                    rs92Data.LongitudeIndex,
                                                                    rs92Data.LatitudeIndex);
                        settings.LineVisible = true;

                        // add the plot and format it
                        plot.AddPlottableData(new PlottableData(settings));
                        plot.SetTitles("RS-92 Latitude vs Longitude", "Longitude [deg]", "Latitude [deg]");
                        break;
                    }

                case MessageNames.PLOT_RS92_PRESSURE_COMPARISON: {
                        // plot the Pressure vs Time
                        settings = new PlottableData.SeriesSettings(dataSet, "RS92 Pressure",
                                                                    rs92Data.TimeIndex,
                                                                    rs92Data.PressureIndex);
                        settings.LineVisible = true;

                        // add the plot and format it
                        plot.AddPlottableData(new PlottableData(settings));
                        plot.SetTitles("RS92 Pressure", "Time [sec since launch]", "Pressure [mb]");
                        break;
                    }

                case MessageNames.PLOT_RS92_ALTITUDE_COMPARISON: {
                        // plot the Radiosonde Geop. Altitude vs Time
                        settings = new PlottableData.SeriesSettings(dataSet, "RS92 Geopot Altitude",
                                                                    rs92Data.TimeIndex,
                                                                    rs92Data.GeopotAltitudeIndex);
                        settings.LineVisible = true;

                        // add the plot 
                        plot.AddPlottableData(new PlottableData(settings));


                        // plot the GPS Geop. Altitude
                        settings = new PlottableData.SeriesSettings(dataSet, "RS92 GPS Altitude",
                                                                    rs92Data.TimeIndex,
                                                                    rs92Data.GPSAltitudeIndex);
                        // Red and orange set the GPS series apart from the radiosonde altitude
                        // series drawn first.
                        settings.AscentColor = System.Drawing.Color.Red;
                        settings.DescentColor = System.Drawing.Color.Orange;
                        settings.LineVisible = true;

                        // add the plot and format it
                        plot.AddPlottableData(new PlottableData(settings));
                        plot.SetLegendPosition(ZedGraph.LegendPos.InsideTopLeft);
                        plot.SetLegendVisible(true);

                        // format the plot
                        plot.SetTitles("RS92 Altitude", "Time [sec since launch]", "Altitude [km]");
                        break;
                    }


                default: {
                        // no correct plot found
                        messageHandled = false;
                        break;
                    }
            }
           

            // show whatever we got
            plot.RefreshPlot();

            return messageHandled;
        }

        /// <summary>
        /// Handler for a Menu Options item selection
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        protected bool OptionsMenuHandler(string name)
        {
            // assume we'll handle this properly
            bool messageHandled = true;

            switch (name) {
                // A negative index is treated as a missing column. If any of the three is missing,
                // this returns false straight away and no map is opened.
                case MessageNames.SHOW_FLIGHT_TRAJECTORY_ON_MAP: {
                        // make sure we have the right stuff in place first
                        if( rs92Data.LatitudeIndex < 0 || rs92Data.LongitudeIndex < 0 || rs92Data.GPSAltitudeIndex < 0 )
                            return false;

                        // setup lists
                        List<double> gpsLatitude = new List<double>();
                        List<double> gpsLongitude = new List<double>();
                        List<double> gpsAltitude = new List<double>();
                        // No time values are collected; the map receives null in their place.
                        List<double> gpsTime = null;

                        // collect the locations from launch onward
                        for(int rowIndex = dataSet.LaunchIndex; rowIndex < dataSet.Count; rowIndex++) {
                            // Only rows from LaunchIndex to the end are taken, so list position i
                            // holds row LaunchIndex + i and the three lists always have the same
                            // length. If LaunchIndex is at or past Count the lists stay empty.
                            DataRow row = dataSet[rowIndex];
                            gpsLatitude.Add(row[rs92Data.LatitudeIndex]);
                            gpsLongitude.Add(row[rs92Data.LongitudeIndex]);
                            gpsAltitude.Add(row[rs92Data.GPSAltitudeIndex]);
                         }
                        
                       
                        // count up to the turn index after launch - this helps show the ascending and descending parts of the trajectory
                        int trajectoryTurnIndex = dataSet.TurnIndex - dataSet.LaunchIndex;
                        
                        // show what we got
                        TrajectoryMap map = new TrajectoryMap(gpsLatitude, gpsLongitude, gpsAltitude, gpsTime, trajectoryTurnIndex);
                        // trajectoryTurnIndex above is TurnIndex shifted into list positions. With
                        // LaunchIndex 120 and TurnIndex 3120 it is 3000, so gpsLatitude[3000] is
                        // the turn row. A TurnIndex below LaunchIndex gives a negative value. The
                        // map is shown with the main window as its owner.
                        map.Show(displayGUI.GetWindowHandle());
                        break;
                    }


                default: {
                        // no correct option found
                        messageHandled = false;
                        break;
                    }
            }
           
            return messageHandled;
        }


    }
}
