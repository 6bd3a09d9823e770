using System;
using System.Linq;
using System.Windows.Forms;

using SkySonde_Processor.DataModels;
using Names = SkySonde_Processor.DataModels.Names;
using QuavedexLib;
using ZedGraph;
using System.Drawing;

namespace SkySonde_Processor
{
    /// <summary>
    /// This class represents the surface and launch information dialog.
    /// </summary>
    public partial class SurfaceLaunchInfo : Form
    {

        /// <summary>
        /// The global RadiosondeData object in this dialog.
        /// </summary>
        protected RadiosondeData radiosondeData;

        /// <summary>
        /// The global OzonesondeData object in this dialog.
        /// </summary>
        protected OzonesondeData ozonesondeData;

        /// <summary>
        /// The DataSet object in the RadiosondeData object.
        /// </summary>
        protected DataSet dataSet;


        /// <summary>
        /// The point list of the preflight data.
        /// </summary>
        protected PointPairList preList;

        /// <summary>
        /// The point list of the flight data.
        /// </summary>
        protected PointPairList fltList;

        /// <summary>
        /// A reference to the marker set at the defined launch point.
        /// </summary>
        protected ArrowObj launchMarker;


        /// <summary>
        /// CTRL Key Tracker for selecting new launch points.
        /// </summary>
        protected bool ctrlDown = false;

        /// <summary>
        /// ALT Key Tracker for selecting new launch points.
        /// </summary>
        protected bool altDown = false;

        /// <summary>
        /// An enum of the current independent variable.
        /// </summary>
        protected IndepVar currentIndepVar;

        /// <summary>
        /// The independent variable in the plot.
        /// </summary>
        protected enum IndepVar
        {
            ALTITUDE,
            PRESSURE,
            TEMPERATURE,
            HUMIDITY
        }

        /// <summary>
        /// The default constructor that creates and initializes the dialog.
        /// </summary>
        /// <param name="radiosondeData"></param>
        /// <param name="ozonesondeData"></param>
        public SurfaceLaunchInfo(RadiosondeData radiosondeData, OzonesondeData ozonesondeData)
        {
            // Assign the radiosondeData object.
            this.radiosondeData = radiosondeData;
            this.ozonesondeData = ozonesondeData;

            this.dataSet = radiosondeData.DataSet;


            // Initialize all components on the form.
            InitializeComponent();


            // Set the title of the graph.
            this.zedGraphControl1.GraphPane.Title.Text = "Select the Launch Point";

            // Set the x axis.
            this.zedGraphControl1.GraphPane.XAxis.Title.Text = "Date/Time [GMT]";
            // A Date axis expects OLE Automation dates, which is why UpdateLists stores each X as
            // DateTime.ToOADate().
            this.zedGraphControl1.GraphPane.XAxis.Type = AxisType.Date;
            this.zedGraphControl1.GraphPane.XAxis.Scale.Format = "HH:mm:ss";

            // Don't show the legend
            this.zedGraphControl1.GraphPane.Legend.IsVisible = false;


            // Set autoscale for all axes
            SetAutoScale();


            // Create the point lists.
            preList = new PointPairList();
            fltList = new PointPairList();


            // Add the preflight and flight curves
            LineItem preCurve = zedGraphControl1.GraphPane.AddCurve("Data vs Time Pre-Flight",
                preList, Color.Red);
            preCurve.Symbol.Size = 3;
            preCurve.Symbol.Type = SymbolType.Circle;


            LineItem fltCurve = zedGraphControl1.GraphPane.AddCurve("Data vs Time Flight",
                fltList, Color.Blue);
            fltCurve.Symbol.Size = 3;
            fltCurve.Symbol.Type = SymbolType.Circle;



            // Draw a vertical arrow at the current launch point.
            launchMarker = new ArrowObj(Color.Purple, 18, 0, 0.001, 0, 0);
            launchMarker.IsVisible = true;
            zedGraphControl1.GraphPane.GraphObjList.Add(launchMarker);


            // Update the launch and surface data
            launchAltitudeNumericUpDown.Value = (decimal)radiosondeData.LaunchAltitude;
            surfacePressureNumericUpDown.Value = (decimal)radiosondeData.SurfacePressure;
            surfaceTemperatureNumericUpDown.Value = (decimal)radiosondeData.SurfaceTemperature;
            surfaceHumidityNumericUpDown.Value = (decimal)radiosondeData.SurfaceHumidity;

            // Update the ozone data if it exists.
            if(ozonesondeData != null)
            {
                ozoneCellBackgroundNumericUpDown.Value = (decimal)ozonesondeData.BackgroundCurrent;
                ozonePumpFlowrateNumericUpDown.Value = (decimal)ozonesondeData.T100Flowrate;
                ozoneRHCorrectionNumericUpDown.Value = (decimal)ozonesondeData.T100FlowrateRHCorrection;
            }
            else
            {
                ozoneCellBackgroundNumericUpDown.Enabled = false;
                ozonePumpFlowrateNumericUpDown.Enabled = false;
                ozoneRHCorrectionNumericUpDown.Enabled = false;
            }


            // Update the point lists.
            UpdateLists(IndepVar.ALTITUDE, true);


            // Update the graph.
            zedGraphControl1.GraphPane.AxisChange();
            zedGraphControl1.Refresh();

        }




#region Utilities

        /// <summary>
        /// Sets all autoscaling for the Zedgraph
        /// </summary>
        protected void SetAutoScale()
        {
            // X Axis autoscale
            this.zedGraphControl1.GraphPane.XAxis.Scale.MinAuto = true;
            // UpdateLists turns the X and Y min/max auto flags off again whenever it zooms to the
            // launch point.
            this.zedGraphControl1.GraphPane.XAxis.Scale.MaxAuto = true;
            this.zedGraphControl1.GraphPane.XAxis.Scale.MajorStepAuto = true;
            this.zedGraphControl1.GraphPane.XAxis.Scale.MinorStepAuto = true;
            this.zedGraphControl1.GraphPane.XAxis.CrossAuto = true;
            this.zedGraphControl1.GraphPane.XAxis.Scale.MagAuto = true;


            // Y Axis autoscale
            this.zedGraphControl1.GraphPane.YAxis.Scale.MinAuto = true;
            this.zedGraphControl1.GraphPane.YAxis.Scale.MaxAuto = true;
            this.zedGraphControl1.GraphPane.YAxis.Scale.MajorStepAuto = true;
            this.zedGraphControl1.GraphPane.YAxis.Scale.MinorStepAuto = true;
            this.zedGraphControl1.GraphPane.YAxis.CrossAuto = true;
            this.zedGraphControl1.GraphPane.YAxis.Scale.MagAuto = true;
            this.zedGraphControl1.GraphPane.YAxis.Scale.FormatAuto = true;

        }


        /// <summary>
        /// This method updates the pre and post flight point lists by
        /// creating a PointPairList for each based on the specified
        /// independent variable.
        /// </summary>
        /// <param name="indepVar">The representation of the independent variable.</param>
        /// <param name="autoPointZoom">A flag that sets point autoscaling when set to true.</param>
        protected void UpdateLists(IndepVar indepVar, bool autoPointZoom)
        {
            try
            {
                // Stays -1 if indepVar matches none of the branches or the matching dataset index
                // is negative.
                int indexVar = -1;

                // Determine the enum of the IndepVar.
                if (indepVar == IndepVar.ALTITUDE)
                {
                    indexVar = radiosondeData.AltitudeIndex;
                    zedGraphControl1.GraphPane.YAxis.Title.Text = "Altitude [km]";
                }
                else if (indepVar == IndepVar.PRESSURE)
                {
                    indexVar = radiosondeData.PressureIndex;
                    zedGraphControl1.GraphPane.YAxis.Title.Text = "Pressure [mb]";
                }
                else if (indepVar == IndepVar.TEMPERATURE)
                {
                    indexVar = radiosondeData.RadiosondeTemperatureIndex;
                    zedGraphControl1.GraphPane.YAxis.Title.Text = "Temperature [deg C]";
                }
                else if (indepVar == IndepVar.HUMIDITY)
                {
                    indexVar = radiosondeData.RadiosondeHumidityIndex;
                    zedGraphControl1.GraphPane.YAxis.Title.Text = "Humidity [%RH]";
                }

                // If the independent variable in the dataset was not found, exit
                // with an exception.
                if (indexVar < 0)
                    throw new Exception("Invalid independent variable index");

                // Set the current independent variable.
                currentIndepVar = indepVar;


                // Clear the pre/post flight point lists.
                preList.Clear();
                fltList.Clear();


                // Loop through the dataset and add points to each of the pre/post flights.
                for (int i = 0; i < dataSet.Size(); i++)
                {
                    DataRow row = dataSet[i];

                    // The launch row itself goes to the flight list, so preList holds exactly
                    // LaunchIndex points when LaunchIndex is within the dataset.
                    if (i < dataSet.LaunchIndex)
                    {
                        preList.Add(row.DateTime.ToOADate(), row[indexVar]);
                    }
                    else
                    {
                        fltList.Add(row.DateTime.ToOADate(), row[indexVar]);
                    }
                }



                // Set the point zoom to zoom in on the data around the launching time.
                if (autoPointZoom && preList.Count > 0 && fltList.Count > 0)
                {
                    // The zoom window spans up to 30 points before the launch and 30 after it,
                    // clamped to the list bounds. For example, with 100 preflight and 10 flight
                    // points, preIndex is 69 and fltIndex is 9.
                    int preIndex = preList.Count() - 1 - 30;
                    if (preIndex < 0)
                        preIndex = 0;

                    int fltIndex = 30;
                    if (fltIndex >= fltList.Count)
                        fltIndex = fltList.Count - 1;

                    double minX = preList[preIndex].X;
                    double maxX = fltList[fltIndex].X;


                    // The Y limits come only from the two window endpoints, so points between them
                    // can fall outside the view.
                    double minY = Math.Min(preList[preIndex].Y, fltList[fltIndex].Y);
                    double maxY = Math.Max(preList[preIndex].Y, fltList[fltIndex].Y);
                    // Pads the Y range by 5 percent of its span on each side. For endpoints at 1.0
                    // and 1.2, diffY is 0.01 and the axis runs from 0.99 to 1.21. If both
                    // endpoints are equal, the padding is zero.
                    double diffY = Math.Abs(maxY - minY) * 0.05;


                    zedGraphControl1.GraphPane.XAxis.Scale.MinAuto = false;
                    zedGraphControl1.GraphPane.XAxis.Scale.MaxAuto = false;
                    zedGraphControl1.GraphPane.XAxis.Scale.Min = minX;
                    zedGraphControl1.GraphPane.XAxis.Scale.Max = maxX;

                    zedGraphControl1.GraphPane.YAxis.Scale.MinAuto = false;
                    zedGraphControl1.GraphPane.YAxis.Scale.MaxAuto = false;
                    zedGraphControl1.GraphPane.YAxis.Scale.Min = minY - diffY;
                    zedGraphControl1.GraphPane.YAxis.Scale.Max = maxY + diffY;

                    zedGraphControl1.AxisChange();
                }


                // Update the location of the launch marker.
                launchMarker.Location.X = dataSet[dataSet.LaunchIndex].DateTime.ToOADate();
                launchMarker.Location.Y = dataSet[dataSet.LaunchIndex][indexVar];

            }
            catch (Exception e)
            {
                ErrorStatusHandler.ReportError("Error plotting data in launch/surface dialog", e.ToString());
            }
        }

#endregion


#region Event Handlers

        /// <summary>
        /// This event handler updates the radiosondeData object with the newly
        /// defined launch and surface information.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void okButton_Click(object sender, EventArgs e)
        {
            radiosondeData.LaunchAltitude = (double)launchAltitudeNumericUpDown.Value;
            radiosondeData.SurfacePressure = (double)surfacePressureNumericUpDown.Value;
            radiosondeData.SurfaceTemperature = (double)surfaceTemperatureNumericUpDown.Value;
            radiosondeData.SurfaceHumidity = (double)surfaceHumidityNumericUpDown.Value;

            // Ozone fields are written back only when an ozonesonde is present, matching the
            // controls disabled in the constructor.
            if(ozonesondeData != null)
            {
                ozonesondeData.BackgroundCurrent = (double)ozoneCellBackgroundNumericUpDown.Value;
                ozonesondeData.T100Flowrate = (double)ozonePumpFlowrateNumericUpDown.Value;
                ozonesondeData.T100FlowrateRHCorrection = (double)ozoneRHCorrectionNumericUpDown.Value;
            }


            // Setting DialogResult closes the dialog when it is shown modally. Closing the window
            // any other way skips the write-back above.
            DialogResult = DialogResult.OK;

        }




        /// <summary>
        /// This event puts zedgraph into point selection mode and allows the
        /// user to point and click on any of the data points in the graph.
        /// The closest point to the click will become the new launch point.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool zedGraphControl1_MouseDownEvent(ZedGraphControl sender, MouseEventArgs e)
        {
            // Clicks with Ctrl or Alt held are left to ZedGraph for panning and zooming; the
            // designer binds Alt with the left button to zoom.
            if(!ctrlDown && !altDown)
            {
                if(e.Button == MouseButtons.Left)
                {
                    double x;
                    double y;
                    this.zedGraphControl1.GraphPane.ReverseTransform(e.Location, out x, out y);

                    // The search starts from the current launch point's distance, and only a
                    // strictly closer point replaces it, so a tie keeps the existing launch index.
                    // Only the time axis is compared; the clicked Y value is ignored.
                    double shortestDist = Math.Abs(x - dataSet[dataSet.LaunchIndex].DateTime.ToOADate());
                    int newLaunchIndex = dataSet.LaunchIndex;

                    // counter runs through preList and then fltList without resetting. It matches
                    // the dataset row index only because UpdateLists fills preList with rows 0 to
                    // LaunchIndex-1 and fltList with the remaining rows, in order. Reordering or
                    // filtering either list would break this mapping.
                    int counter = 0;
                    foreach(PointPair point in preList)
                    {
                        if(Math.Abs(point.X - x) < shortestDist)
                        {
                            newLaunchIndex = counter;
                            shortestDist = Math.Abs(point.X - x);
                        }
                        counter++;
                    }
                    foreach(PointPair point in fltList)
                    {
                        if(Math.Abs(point.X - x) < shortestDist)
                        {
                            newLaunchIndex = counter;
                            shortestDist = Math.Abs(point.X - x);
                        }
                        counter++;
                    }


                    dataSet.LaunchIndex = newLaunchIndex;
                    // Keeps LaunchDateTime in step with the new LaunchIndex.
                    radiosondeData.LaunchDateTime = dataSet[dataSet.LaunchIndex].DateTime;

                    // false keeps the user's current zoom after a click instead of jumping back to
                    // the launch window.
                    UpdateLists(this.currentIndepVar, false);
                    zedGraphControl1.Refresh();
                }
            }
            // Returning false tells ZedGraph the event is not fully handled, so its own mouse-down
            // processing still runs.
            return false;
        }


        /// <summary>
        /// This method is used to track the number of keys pressed
        /// for the command for new value selection and value panning of the
        /// plot.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zedGraphControl1_KeyDown(object sender, KeyEventArgs e)
        {
            // Modifier state is read from the event rather than toggled, so releasing Ctrl or Alt
            // clears the flag on the next KeyUp.
            ctrlDown = e.Control;
            altDown = e.Alt;
        }

        /// <summary>
        /// This method is used to track the number of keys pressed
        /// for the command for new value selection and value panning of the
        /// plot.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zedGraphControl1_KeyUp(object sender, KeyEventArgs e)
        {
            ctrlDown = e.Control;
            altDown = e.Alt;
        }



        /// <summary>
        /// Calculates the launch point of the sonde with the data.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void calculateLaunchPointButton_Click(object sender, EventArgs e)
        {
            // Search for the launch point.
            radiosondeData.CalculateLaunchIndexAndTime(true);


            // Re-zooms around the recalculated launch point, which may lie far from the previous
            // one.
            UpdateLists(currentIndepVar, true);
            zedGraphControl1.Refresh();
        }


        /// <summary>
        /// Loads the launch and surface data from the description table.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void loadDescriptionValuesButton_Click(object sender, EventArgs e)
        {
            // Reset the colors to white.
            launchAltitudeNumericUpDown.BackColor = Color.White;
            surfacePressureNumericUpDown.BackColor = Color.White;
            surfaceTemperatureNumericUpDown.BackColor = Color.White;
            surfaceHumidityNumericUpDown.BackColor = Color.White;


            DescriptionDictionary desc = radiosondeData.DescriptionDict;

            double launchAltitude = desc.DoubleValueOf(Names.DescriptionNames.De1LaunchAltitudeStrings, false);

            if (double.IsNaN(launchAltitude) || !radiosondeData.IsInRange(launchAltitude))
            {
                // The fallback value is divided by 1000 to match the kilometre unit of the
                // altitude field, so 1650 becomes 1.65. Its range is checked only below.
                launchAltitude = desc.DoubleValueOf(Names.DescriptionNames.RawconfigLaunchAltitudeStrings, false) / 1000;
            }


            double surfacePressure = desc.DoubleValueOf(Names.DescriptionNames.SurfacePressureStrings, false);
            double surfaceTemperature = desc.DoubleValueOf(Names.DescriptionNames.SurfaceTemperatureStrings, false);
            double surfaceHumidity = desc.DoubleValueOf(Names.DescriptionNames.SurfaceHumidityStrings, false);


            // A missing or out-of-range value leaves the field unchanged and marks it red. The
            // colours were reset above, so only this load's failures are shown.
            if (!double.IsNaN(launchAltitude) && radiosondeData.IsInRange(launchAltitude))
                launchAltitudeNumericUpDown.Value = (decimal)launchAltitude;
            else
                launchAltitudeNumericUpDown.BackColor = Color.Red;



            if (!double.IsNaN(surfacePressure) && radiosondeData.IsInRange(surfacePressure))
                surfacePressureNumericUpDown.Value = (decimal)surfacePressure;
            else
                surfacePressureNumericUpDown.BackColor = Color.Red;


            if (!double.IsNaN(surfaceTemperature) && radiosondeData.IsInRange(surfaceTemperature))
                surfaceTemperatureNumericUpDown.Value = (decimal)surfaceTemperature;
            else
                surfaceTemperatureNumericUpDown.BackColor = Color.Red;


            if (!double.IsNaN(surfaceHumidity) && radiosondeData.IsInRange(surfaceHumidity))
                surfaceHumidityNumericUpDown.Value = (decimal)surfaceHumidity;
            else
                surfaceHumidityNumericUpDown.BackColor = Color.Red;

        }

        /// <summary>
        /// Changes the independent variable to Altitude
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void altitudeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UpdateLists(IndepVar.ALTITUDE, true);
            // Needed because UpdateLists calls AxisChange only when it zooms around the launch
            // point.
            zedGraphControl1.GraphPane.AxisChange();
            zedGraphControl1.Refresh();
        }

        /// <summary>
        /// Changes the independent variable to Pressure
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pressureToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UpdateLists(IndepVar.PRESSURE, true);
            zedGraphControl1.GraphPane.AxisChange();
            zedGraphControl1.Refresh();
        }

        /// <summary>
        /// Changes the independent variable to Temperature
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void temperatureToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UpdateLists(IndepVar.TEMPERATURE, true);
            zedGraphControl1.GraphPane.AxisChange();
            zedGraphControl1.Refresh();
        }

        /// <summary>
        /// Changes the independent variable to Humidity.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void humidityToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UpdateLists(IndepVar.HUMIDITY, true);
            zedGraphControl1.GraphPane.AxisChange();
            zedGraphControl1.Refresh();
        }


        /// <summary>
        /// A FIX for zedgraph. This event ensures that the keyboard focus moves
        /// when selecting a new launch point.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zedGraphControl1_MouseEnter(object sender, EventArgs e)
        {
            // Taking focus on mouse enter lets the graph receive KeyDown and KeyUp. Without it,
            // ctrlDown and altDown would not change, and modifier clicks would be read as launch
            // selections.
            this.zedGraphControl1.Focus();
        }


#endregion

    }
}
