/*
 * Coordinates up to one each of radiosonde, ozonesonde, hygrometer and COBALD controllers behind a
 * single controller that the GUI and message bus talk to. Child controllers are registered through
 * AddController, which fills a typed slot and wires each child's full-refresh callback back to
 * this object, so a refresh requested by any child reaches every child. Menu, plot and
 * value-adjust messages arrive through ProcessMessage and are dispatched to handlers that build
 * comparison plots, write the various output files and open dialogs. Several handlers re-broadcast
 * follow-up messages through MessageHandler, and the pressure/altitude difference columns are
 * recomputed in the radiosonde data set whenever pressure, altitude, launch info or flags change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SkySonde_Processor.DataModels;
using SkySonde_Processor.DataModels.Names;
using static SkySonde_Processor.DataModels.PlottableData;
using SkySonde_Processor.DataModels.PressureAltitudeSource;
using PressureAltitudeSource = SkySonde_Processor.DataModels.PressureAltitudeSource;
using AllenLib;
using static SkySonde_Processor.DataModels.DataRow;
using SkySonde_Processor.Messaging;
using System.IO;
using ZedGraph;
using static ExtraCalculations;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using static ManipDialog;
using static SkySonde_Processor.Messaging.Message;
using Message = SkySonde_Processor.Messaging.Message;

namespace SkySonde_Processor.Controllers
{
	/// <summary>
	/// Owns the list of child controllers and the four typed slots, and holds the column indices of
	/// the difference fields it adds to the radiosonde data set.
	/// </summary>
	public class MultiController: ControllerContainer
	{
		/// <summary>
		/// Every added child in insertion order, including any that match none of the four typed
		/// slots; the GUI fan-out loops and primaryControllerIndex both index into this list.
		/// </summary>
		protected List<AbstractController> controllers = new List<AbstractController>();
		/// <summary>
		/// Each typed slot stays null until AddController assigns it; the *Attached properties test
		/// these slots, and most handlers guard on them before dereferencing.
		/// </summary>
		protected RadiosondeController radiosondeController = null;
		protected OzonesondeController ozonesondeController = null;
		protected HygrometerController hygrometerController = null;
		protected COBALDController cobaldController = null;

		/// <summary>
		/// Position in controllers whose ShowDefaultPlot is used; it starts at 0, so at least one
		/// controller must be added before a default plot is requested.
		/// </summary>
		protected int primaryControllerIndex = 0;
		/// <summary>
		/// Column indices in the radiosonde data set for the difference fields; -1 means the column
		/// has not been created yet, which CalculatePressureAltitudeDifferences tests before adding
		/// it.
		/// </summary>
		public int PressureDiffRadiosondeGPSIndex { get; private set; }
		public int PressureDiffHygrometerGPSIndex { get; private set; }
		public int AltitudeDiffRadiosondeGPSIndex { get; private set; }
		public int AltitudeDiffHygrometerGPSIndex { get; private set; }

		/// <summary>
		/// Progress callback passed through to the file writers and called directly with 0 and 100
		/// around recalculations.
		/// </summary>
		protected SetProgressDelegate setProgress;

		/// <summary>
		/// One-shot timer that opens the surface/launch dialog shortly after SetupGUI returns
		/// instead of during GUI setup.
		/// </summary>
		private System.Timers.Timer delaySurfaceLaunchInfoDialogTimer;

		#region Attached Instruments
		/// <summary>
		/// Derived purely from slot nullness, so these flags become true only after AddController
		/// has run for that instrument type.
		/// </summary>
		public bool RadiosondeAttached { get { return radiosondeController != null; } }
		public bool OzonesondeAttached { get { return ozonesondeController != null; } }
		public bool HygrometerAttached { get { return hygrometerController != null; } }
		public bool COBALDAttached { get { return cobaldController != null; } }
		#endregion

		#region AbstractController implementation

		/// <summary>
		/// Progress delegate and the four difference indices are set here; the -1 values mark the
		/// difference columns as not yet added to any data set.
		/// </summary>
		public MultiController(DataSet dataSet, IDisplayGUI displayGUI, SetProgressDelegate setProgress) : base(dataSet, displayGUI)
		{
			this.setProgress = setProgress;

			PressureDiffRadiosondeGPSIndex = -1;
			PressureDiffHygrometerGPSIndex = -1;
			AltitudeDiffRadiosondeGPSIndex = -1;
			AltitudeDiffHygrometerGPSIndex = -1;
		}

		/// <summary>
		/// Children must compute their own fields first, because the difference pass reads the
		/// radiosonde and hygrometer pressure and altitude columns that those calculations fill in.
		/// </summary>
		public override void InitialCalculations()
		{
			foreach (AbstractController c in controllers)
			{
				c.InitialCalculations();
			}

			// Adds the difference columns if missing and fills them for every row, or reports and
			// skips when the radiosonde lacks the required fields.
			CalculatePressureAltitudeDifferences();
		}

		/// <summary>
		/// A controller may match several of the type checks; each matching slot is filled or
		/// throws. A second controller of an already attached type throws before reaching the list,
		/// so the list and slots stay consistent.
		/// </summary>
		public void AddController(AbstractController controller)
		{
			if (controller is RadiosondeController)
			{
				if (RadiosondeAttached)
					throw new Exception("Multiple radiosondes not yet supported");
				else
					radiosondeController = (RadiosondeController)controller;
			}

			if (controller is OzonesondeController)
			{
				if (OzonesondeAttached)
					throw new Exception("Multiple ozonesondes not yet supported");
				else
					ozonesondeController = (OzonesondeController)controller;
			}

			if (controller is HygrometerController)
			{
				if (HygrometerAttached)
					throw new Exception("Multiple hygrometers not yet supported");
				else
					hygrometerController = (HygrometerController)controller;
			}

			if (controller is COBALDController)
			{
				if (COBALDAttached)
					throw new Exception("Multiple COBALDs not yet supported");
				else
					cobaldController = (COBALDController)controller;
			}

			// Replacing the child's full-refresh callback with this method means any child asking
			// for a full GUI update triggers UpdateGUIInformationDisplays on every registered
			// child, not just itself.
			controller.UpdateAllGUIInfo = UpdateGUIInformationDisplays;

			// Controllers matching none of the typed checks still land here and take part in the
			// GUI and calculation loops.
			controllers.Add(controller);
		}

		/// <summary>
		/// Out-of-range assignments are silently ignored, keeping the stored index valid for the
		/// current list; for example with three controllers, setting 5 leaves the previous value in
		/// place.
		/// </summary>
		public int PrimaryControllerIndex
		{
			get
			{
				return primaryControllerIndex;
			}

			set
			{
				if ((value >= 0) && (value < controllers.Count))
					primaryControllerIndex = value;
			}
		}

		/// <summary>
		/// Fans out to every child; this is also the callback installed on each child by
		/// AddController.
		/// </summary>
		public override void UpdateGUIInformationDisplays()
		{
			foreach (AbstractController c in controllers)
			{
				c.UpdateGUIInformationDisplays();
			}
		}

		/// <summary>
		/// Adds menus in a fixed order: shared file outputs and options first, then each child's
		/// own items, then settings and the comparison plots, so children's entries appear between
		/// the shared groups.
		/// </summary>
		public override void SetupGUI()
		{
			// Plot selections are taken from the radiosonde header dictionary, so without a
			// radiosonde no field choices are offered, with temperature and altitude indices
			// passed as the initial selections.
			if (RadiosondeAttached)
			{
				List<string> headerNames = radiosondeController.RadiosondeData.HeaderDict.GetHeaderFieldNames();
				List<string> headerUnits = radiosondeController.RadiosondeData.HeaderDict.GetHeaderFieldUnits();
				List<FlagType> headerFlagTypes = radiosondeController.RadiosondeData.HeaderDict.GetHeaderFieldFlagTypes();
				displayGUI.SetPlottingDataSelections(radiosondeController.RadiosondeData.DataSet, headerNames, headerUnits, headerFlagTypes,
						radiosondeController.RadiosondeData.RadiosondeTemperatureIndex, radiosondeController.RadiosondeData.AltitudeIndex);
			}

			// These names must match the case labels in OptionsMenuHandler exactly, because the
			// menu text comes back as the message name.
			displayGUI.AddOptionsMenuItem("File Outputs", "Output fle2.dat file");
			displayGUI.AddOptionsMenuItem("File Outputs", "Output fleout.dat file");
			displayGUI.AddOptionsMenuItem("File Outputs", "Output ICARTT file");
			displayGUI.AddOptionsMenuItem("File Outputs", "Output ICARTT DCOTSS file");
			displayGUI.AddOptionsMenuItem("File Outputs", "Output lev file");
			displayGUI.AddOptionsMenuItem("File Outputs", "Output l100 file");
			displayGUI.AddOptionsMenuItem("File Outputs", "Output hygrometer binned uncertainty file");
			displayGUI.AddOptionsMenuItem("File Outputs", "Output NetCDF ozone file for the DALMELIA NCEI BEDI project");
			displayGUI.AddOptionsMenuItem("File Outputs", "Output NetCDF water file for the DALMELIA NCEI BEDI project");
			displayGUI.AddOptionsMenuItem("Change Pressure/Altitude Source");
			displayGUI.AddOptionsMenuItem("Adjust Surface/Launch Information");
			displayGUI.AddOptionsMenuItem("Manipulate Data");
			displayGUI.AddOptionsMenuItem("Show Flight Trajectory on Map");
			if (RadiosondeAttached && OzonesondeAttached)
				displayGUI.AddOptionsMenuItem("Ozone laminae gravity/rossby wave analysis");
			// Pressure offset calculation is offered only when GPS altitude exists in the
			// radiosonde data.
			if (RadiosondeAttached && (radiosondeController.RadiosondeData.GPSAltitudeIndex >= 0))
			{
				displayGUI.AddOptionsMenuItem("Calculate pressure offset");
			}

			// Children add their own menu items here; their message handling happens in their own
			// ProcessMessage.
			foreach (AbstractController c in controllers)
			{
				c.SetupGUI();
			}

			// Plot names added here are the labels matched in PlotsMenuHandler.
			displayGUI.AddOptionsMenuItem("Program Settings");
			if (OzonesondeAttached && HygrometerAttached && RadiosondeAttached)
				displayGUI.AddPlotsMenuItem("O3MR vs Hygrometer WVMR");
			displayGUI.AddPlotsMenuItem("Pressure Comparison");
			displayGUI.AddPlotsMenuItem("Altitude Comparison");
			displayGUI.AddPlotsMenuItem("Pressure Differences");
			displayGUI.AddPlotsMenuItem("Altitude Differences");

			// Surface/launch prompt appears only for an interactive session with a radiosonde
			// whose launch row index is greater than zero.
			if (RadiosondeAttached && (radiosondeController.RadiosondeData.DataSet.LaunchIndex > 0) && (!displayGUI.IsBatchMode()))
			{
				// System.Timers.Timer interval is in milliseconds and its Elapsed event runs on a
				// thread-pool thread; it auto-resets by default, which is why the handler stops it
				// first.
				delaySurfaceLaunchInfoDialogTimer = new System.Timers.Timer(200);
				delaySurfaceLaunchInfoDialogTimer.Elapsed += DelayedShowSurfaceLaunchInfo;
				delaySurfaceLaunchInfoDialogTimer.Start();
			}
		}


		/// <summary>
		/// Requests the surface/launch dialog by posting an options-menu message rather than
		/// calling the handler directly, so the request goes through the normal message dispatch.
		/// </summary>
		private void DelayedShowSurfaceLaunchInfo(object sender, System.Timers.ElapsedEventArgs e)
		{
			try
			{
				// Stopping first keeps the timer from firing again every 200 ms while the dialog
				// is open.
				delaySurfaceLaunchInfoDialogTimer.Stop();
				// The name must match the "Adjust Surface/Launch Information" case in
				// OptionsMenuHandler.
				Message msg = new Message(MessageCategory.OPTIONS_MENU, "Adjust Surface/Launch Information");
				MessageHandler.Instance.SendMessage(msg);
			}
			catch (Exception ex)
			{
				ErrorStatusHandler.ReportError(ex.Message, ex.ToString());
			}
		}

		/// <summary>
		/// Returns whether the message was handled; categories other than plots, options and value
		/// adjustment fall through and return false.
		/// </summary>
		public override bool ProcessMessage(Message message)
		{
			bool result = false;

			switch (message.MessageCategoryValue)
			{
				case MessageCategory.PLOTS_MENU:
					result = PlotsMenuHandler(message.MessageName);
					break;

				case MessageCategory.OPTIONS_MENU:
					result = OptionsMenuHandler(message.MessageName);
					break;

				case MessageCategory.ADJUST_VALUE:
					result = AdjustValue(message.MessageName, message.MessageData);
					break;
			}

			return result;
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Each case clears the shared plot control, adds series whose source columns exist (index
		/// &gt;= 0), then sets titles and refreshes; unknown names return false so other
		/// controllers can claim them.
		/// </summary>
		protected bool PlotsMenuHandler(string name)
		{
			bool result = true;
			PlotControl plotControl;

			switch (name)
			{
				// Series are drawn against elapsed minutes; each source is added only when its
				// column index is non-negative, so a missing GPS or hygrometer field simply leaves
				// that curve out.
				case "Pressure Comparison":
					if (!RadiosondeAttached)
						throw new Exception("Radiosonde data required for pressure comparison plots");

					plotControl = displayGUI.GetPlotControl();
					plotControl.ClearPlot();

					PlottableData.SeriesSettings seriesSettings = null;

					if (radiosondeController.RadiosondeData.GPSGeopotPressureIndex >= 0)
					{
						seriesSettings = new PlottableData.SeriesSettings(
								  radiosondeController.RadiosondeData.DataSet,
								  "GPS Geopot Pressure",
								  FlagType.GPS_FLAG,
								  radiosondeController.RadiosondeData.ElapsedMinutesIndex,
								  radiosondeController.RadiosondeData.GPSGeopotPressureIndex);
						seriesSettings.IncludePreflight = true;
						seriesSettings.AscentColor = Color.Red;
						seriesSettings.DescentColor = Color.Orange;
						plotControl.AddPlottableData(new PlottableData(seriesSettings));
					}

					// Hygrometer column indices are used against the radiosonde data set, so both
					// instruments' fields must live in that one table for these curves to line up.
					if (HygrometerAttached && (hygrometerController.HygroData.HygrometerPressureIndex >= 0))
					{
						seriesSettings = new PlottableData.SeriesSettings(
								  radiosondeController.RadiosondeData.DataSet,
								  "Hygrometer Pressure",
								  FlagType.NONE,
								  radiosondeController.RadiosondeData.ElapsedMinutesIndex,
								  hygrometerController.HygroData.HygrometerPressureIndex);
						seriesSettings.IncludePreflight = true;
						seriesSettings.AscentColor = Color.Purple;
						seriesSettings.DescentColor = Color.Olive;
						plotControl.AddPlottableData(new PlottableData(seriesSettings));
					}

					if (radiosondeController.RadiosondeData.RadiosondePressureIndex >= 0)
					{
						seriesSettings = new PlottableData.SeriesSettings(
								  radiosondeController.RadiosondeData.DataSet,
								  "Radiosonde Pressure",
								  FlagType.RS_PRESS_FLAG,
								  radiosondeController.RadiosondeData.ElapsedMinutesIndex,
								  radiosondeController.RadiosondeData.RadiosondePressureIndex);
						seriesSettings.IncludePreflight = true;
						plotControl.AddPlottableData(new PlottableData(seriesSettings));
					}

					// AxisChange recomputes scales from the added series and must run before
					// RefreshPlot so the new curves fit the view.
					plotControl.SetTitles("Pressure Comparison", "Elapsed Time [min]", "Pressure [mb]");
					plotControl.SetLegendVisible(true);
					plotControl.AxisChange();
					plotControl.RefreshPlot();
					result = true;
					break;

				// Same pattern as the pressure plot but in altitude; geopotential altitude is
				// drawn as a thick dotted line without symbols so it stays distinguishable from
				// geometric altitude.
				case "Altitude Comparison":
					if (!RadiosondeAttached)
						throw new Exception("Radiosonde data required for altitude comparison plots");

					plotControl = displayGUI.GetPlotControl();
					plotControl.ClearPlot();

					seriesSettings = null;

					if (radiosondeController.RadiosondeData.RadiosondeGeopotAltitudeIndex >= 0)
					{
						seriesSettings = new PlottableData.SeriesSettings(
								  radiosondeController.RadiosondeData.DataSet,
								  "Radiosonde Geopot Altitude",
								  FlagType.NONE,
								  radiosondeController.RadiosondeData.ElapsedMinutesIndex,
								  radiosondeController.RadiosondeData.RadiosondeGeopotAltitudeIndex);
						seriesSettings.IncludePreflight = true;
						seriesSettings.AscentColor = Color.Black;
						seriesSettings.DescentColor = Color.Gray;
						seriesSettings.SymbolType = SymbolType.None;
						seriesSettings.LineDashStyle = DashStyle.Dot;
						seriesSettings.LineSize = 2;
						plotControl.AddPlottableData(new PlottableData(seriesSettings));
					}

					if (radiosondeController.RadiosondeData.RadiosondeGeometricAltitudeIndex >= 0)
					{
						seriesSettings = new PlottableData.SeriesSettings(
								  radiosondeController.RadiosondeData.DataSet,
								  "Radiosonde Geometric Altitude",
								  FlagType.NONE,
								  radiosondeController.RadiosondeData.ElapsedMinutesIndex,
								  radiosondeController.RadiosondeData.RadiosondeGeometricAltitudeIndex);
						seriesSettings.IncludePreflight = true;
						plotControl.AddPlottableData(new PlottableData(seriesSettings));
					}

					if (HygrometerAttached && (hygrometerController.HygroData.HygrometerGeometricAltitudeIndex >= 0))
					{
						seriesSettings = new PlottableData.SeriesSettings(
								  radiosondeController.RadiosondeData.DataSet,
								  "Hygrometer Geometric Altitude",
								  FlagType.NONE,
								  radiosondeController.RadiosondeData.ElapsedMinutesIndex,
								  hygrometerController.HygroData.HygrometerGeometricAltitudeIndex);
						seriesSettings.IncludePreflight = true;
						seriesSettings.AscentColor = Color.Purple;
						seriesSettings.DescentColor = Color.Olive;
						plotControl.AddPlottableData(new PlottableData(seriesSettings));
					}

					if (radiosondeController.RadiosondeData.GPSAltitudeIndex >= 0)
					{
						seriesSettings = new PlottableData.SeriesSettings(
								  radiosondeController.RadiosondeData.DataSet,
								  "GPS Altitude",
								  FlagType.GPS_FLAG,
								  radiosondeController.RadiosondeData.ElapsedMinutesIndex,
								  radiosondeController.RadiosondeData.GPSAltitudeIndex);
						seriesSettings.IncludePreflight = true;
						seriesSettings.AscentColor = Color.Red;
						seriesSettings.DescentColor = Color.Orange;
						plotControl.AddPlottableData(new PlottableData(seriesSettings));
					}

					plotControl.SetTitles("Altitude Comparison", "Elapsed Time [min]", "Altitude [km]");
					plotControl.SetLegendVisible(true);
					plotControl.AxisChange();
					plotControl.RefreshPlot();
					result = true;
					break;

				// Scatter of ozone mixing ratio against hygrometer water vapor mixing ratio,
				// available only when all three instruments are attached.
				case "O3MR vs Hygrometer WVMR":
					if (OzonesondeAttached && HygrometerAttached && RadiosondeAttached)
					{
						// This constructor takes the water vapor column as the first index and the
						// ozone column as the second, matching the axis titles set below.
						PlottableData.SeriesSettings wvSeriesSettings =
								  new PlottableData.SeriesSettings(radiosondeController.RadiosondeData.DataSet,
								  "O3MR vs Hygrometer WVMR",
								  hygrometerController.HygroData.WaterVaporMixingRatioIndex,
								  ozonesondeController.OzonesondeData.OzoneMixingRatioIndex);

						PlotControl wvPlotControl = displayGUI.GetPlotControl();
						wvPlotControl.ClearPlot();
						wvPlotControl.AddPlottableData(new PlottableData(wvSeriesSettings));
						wvPlotControl.SetTitles("Ozone Mixing Ratio vs Hygrometer Water Vapor Mixing Ratio",
								  "Water Vapor Mixing Ratio [ppmv]", "Ozone Mixing Ratio [ppmv]");
						// Both axes are logarithmic with fixed ranges: 1 to 5000 on the horizontal
						// and 0.01 to 10 on the vertical.
						wvPlotControl.SetXAxisScale(1.0, 5000.0);
						wvPlotControl.SetYAxisScale(0.01, 10.0);
						wvPlotControl.SetXAxisType(AxisType.Log);
						wvPlotControl.SetYAxisType(AxisType.Log);
						wvPlotControl.AxisChange();
						wvPlotControl.RefreshPlot();
						result = true;
					}

					break;

				// Difference plots put the difference column on the horizontal axis against the
				// current altitude column; series appear only if
				// CalculatePressureAltitudeDifferences has created their columns.
				case "Pressure Differences":
					plotControl = displayGUI.GetPlotControl();
					plotControl.ClearPlot();

					// Hygrometer differences are drawn as small circles without connecting lines,
					// since rows without a good GPS flag hold NaN and leave gaps.
					if (PressureDiffHygrometerGPSIndex >= 0)
					{
						PlottableData.SeriesSettings pressureDiffSettings = new PlottableData.SeriesSettings(
								  radiosondeController.RadiosondeData.DataSet,
								  "Pressure Diff (Hygrometer - GPS Geo)",
								  PressureDiffHygrometerGPSIndex,
								  radiosondeController.RadiosondeData.AltitudeIndex);

						pressureDiffSettings.AscentColor = Color.Red;
						pressureDiffSettings.DescentColor = Color.Orange;
						pressureDiffSettings.LineSize = 1;
						pressureDiffSettings.LineVisible = false;
						pressureDiffSettings.SymbolType = SymbolType.Circle;
						pressureDiffSettings.SymbolSize = 1;
						plotControl.AddPlottableData(new PlottableData(pressureDiffSettings));
					}

					if (PressureDiffRadiosondeGPSIndex >= 0)
					{
						PlottableData.SeriesSettings pressureDiffSettings = new PlottableData.SeriesSettings(
								  radiosondeController.RadiosondeData.DataSet,
								  "Pressure Diff (Radiosonde - GPS Geo)",
								  PressureDiffRadiosondeGPSIndex,
								  radiosondeController.RadiosondeData.AltitudeIndex);

						plotControl.AddPlottableData(new PlottableData(pressureDiffSettings));
					}

					// Axis titles confirm the orientation: difference horizontal, altitude
					// vertical.
					plotControl.SetTitles("Pressure Differences", "Pressure Difference [mb]", "Altitude [km]");
					plotControl.SetLegendVisible(true);
					// Symmetric horizontal limits plus a dashed vertical line at zero make
					// positive and negative offsets easy to compare.
					plotControl.SetXScaleSymmetricMax();
					plotControl.DrawVerticalLine(0.0, 0.0, Color.Black, 2.0f, DashStyle.Dash);
					plotControl.AxisChange();
					plotControl.RefreshPlot();
					break;

				// Mirrors the pressure-difference plot using the altitude difference columns, in
				// kilometers.
				case "Altitude Differences":
					plotControl = displayGUI.GetPlotControl();
					plotControl.ClearPlot();

					if (AltitudeDiffHygrometerGPSIndex >= 0)
					{
						PlottableData.SeriesSettings altitudeDiffSettings = new PlottableData.SeriesSettings(
								  radiosondeController.RadiosondeData.DataSet,
								  "Altitude Diff (Hygrometer Geometric - GPS)",
								  AltitudeDiffHygrometerGPSIndex,
								  radiosondeController.RadiosondeData.AltitudeIndex);

						altitudeDiffSettings.AscentColor = Color.Red;
						altitudeDiffSettings.DescentColor = Color.Orange;
						altitudeDiffSettings.LineSize = 1;
						altitudeDiffSettings.LineVisible = false;
						altitudeDiffSettings.SymbolType = SymbolType.Circle;
						altitudeDiffSettings.SymbolSize = 1;
						plotControl.AddPlottableData(new PlottableData(altitudeDiffSettings));
					}

					if (AltitudeDiffRadiosondeGPSIndex >= 0)
					{
						PlottableData.SeriesSettings altitudeDiffSettings = new PlottableData.SeriesSettings(
								  radiosondeController.RadiosondeData.DataSet,
								  "Altitude Diff (Radiosonde Geometric - GPS)",
								  AltitudeDiffRadiosondeGPSIndex,
								  radiosondeController.RadiosondeData.AltitudeIndex);

						plotControl.AddPlottableData(new PlottableData(altitudeDiffSettings));
					}

					plotControl.SetTitles("Altitude Differences", "Altitude Difference [km]", "Altitude [km]");
					plotControl.SetLegendVisible(true);
					plotControl.SetXScaleSymmetricMax();
					plotControl.DrawVerticalLine(0.0, 0.0, Color.Black, 2.0f, DashStyle.Dash);
					plotControl.AxisChange();
					plotControl.RefreshPlot();
					break;

				default:
					result = false;
					break;
			}

			return result;
		}

		/// <summary>
		/// Handles every options-menu name, including internal follow-up messages that other code
		/// broadcasts; returns false only for unknown names and a few early exits.
		/// </summary>
		protected bool OptionsMenuHandler(string name)
		{
			bool result = true;

			switch (name)
			{
				// Writes fle2, fleout, l100 and lev in sequence by calling this handler
				// recursively; an exception in any step stops the remaining outputs.
				case "Output standard files":
					OutputFle2File();
					OptionsMenuHandler("Output fleout.dat file");
					OptionsMenuHandler("Output l100 file");
					OptionsMenuHandler("Output lev file");
					break;
				// Lists offered in the dialog contain only the sources whose columns exist, and
				// the current source must be among them or the dialog is not shown.
				case "Change Pressure/Altitude Source":
					List<string> pressureSourceStrings = new List<string>();
					List<string> altitudeSourceStrings = new List<string>();

					// Radiosonde pressure pairs with radiosonde geopotential altitude and GPS
					// altitude with GPS geopotential pressure, each pair added only when its
					// column exists.
					if (RadiosondeAttached)
					{
						if (radiosondeController.RadiosondeData.RadiosondePressureIndex >= 0)
						{
							pressureSourceStrings.Add(PressureSourceOperations.NameFor(PressureAltitudeSource.PressureSource.RADIOSONDE_PRESSURE));
							altitudeSourceStrings.Add(AltitudeSourceOperations.NameFor(PressureAltitudeSource.AltitudeSource.RADIOSONDE_GEOPOT_ALTITUDE));
						}

						if (radiosondeController.RadiosondeData.GPSAltitudeIndex >= 0)
						{
							pressureSourceStrings.Add(PressureSourceOperations.NameFor(PressureAltitudeSource.PressureSource.GPS_GEOPOT_PRESSURE));
							altitudeSourceStrings.Add(AltitudeSourceOperations.NameFor(PressureAltitudeSource.AltitudeSource.GPS_ALTITUDE));
						}
					}

					if (HygrometerAttached)
					{
						if (hygrometerController.HygroData.HygrometerPressureIndex >= 0)
						{
							pressureSourceStrings.Add(PressureSourceOperations.NameFor(PressureAltitudeSource.PressureSource.HYGROMETER_INTERSEMA_PRESSURE));
							altitudeSourceStrings.Add(AltitudeSourceOperations.NameFor(PressureAltitudeSource.AltitudeSource.HYGROMETER_INTERSEMA_GEOPOT_ALTITUDE));
						}
					}

					// Current sources are matched by exact string equality against the names
					// produced by NameFor, so both must use the same naming.
					string currentPressureSource = radiosondeController.RadiosondeData.PressureSourceStr;
					int pressureSourceIndex = pressureSourceStrings.FindIndex(value => { return value == currentPressureSource; });
					if (pressureSourceIndex < 0)
						throw new Exception("Could not find the current pressure source in the list of available pressure sources");

					string currentAltitudeSource = radiosondeController.RadiosondeData.AltitudeSourceStr;
					int altitudeSourceIndex = altitudeSourceStrings.FindIndex(value => { return value == currentAltitudeSource; });
					if (altitudeSourceIndex < 0)
						throw new Exception("Could not find the current altitude source in the list of available altitude sources");

					SelectPressureAltitudeSourceDialog selectPressureAltitudeDialog =
							  new SelectPressureAltitudeSourceDialog(pressureSourceStrings, altitudeSourceStrings, pressureSourceIndex, altitudeSourceIndex);

					// Nothing changes if the dialog is cancelled; only the progress reset below
					// still runs.
					if (selectPressureAltitudeDialog.ShowDialog() == DialogResult.OK)
					{
						string pressureSourceStr = selectPressureAltitudeDialog.SelectedPressureSource;
						string altitudeSourceStr = selectPressureAltitudeDialog.SelectedAltitudeSource;

						PressureAltitudeSource.PressureSource pressureSource = PressureSourceOperations.FromString(pressureSourceStr);
						PressureAltitudeSource.AltitudeSource altitudeSource = AltitudeSourceOperations.FromString(altitudeSourceStr);

						radiosondeController.RadiosondeData.PressureSourceType = pressureSource;
						radiosondeController.RadiosondeData.AltitudeSourceType = altitudeSource;

						// Updates radiosonde pressure index
						radiosondeController.RadiosondeData.OffsetRadiosondePressure(0);
						// The offset display is refreshed after the zero offset has been applied
						// through OffsetRadiosondePressure.
						displayGUI.SetPressureOffsetDisplay(radiosondeController.RadiosondeData.CurrentPressureOffset);

						// The selected source decides which column becomes the active pressure;
						// hygrometer pressure requires an attached hygrometer.
						if (pressureSource == PressureSource.RADIOSONDE_PRESSURE)
						{
							radiosondeController.RadiosondeData.PressureIndex = radiosondeController.RadiosondeData.RadiosondePressureIndex;
						}
						else if (pressureSource == PressureSource.GPS_GEOPOT_PRESSURE)
						{
							radiosondeController.RadiosondeData.PressureIndex = radiosondeController.RadiosondeData.GPSGeopotPressureIndex;
						}
						else if (pressureSource == PressureSource.HYGROMETER_INTERSEMA_PRESSURE)
						{
							if (!HygrometerAttached)
								throw new Exception("No hygrometer data available for pressure selection");
							radiosondeController.RadiosondeData.PressureIndex = hygrometerController.HygroData.HygrometerPressureIndex;
						}
						else
							throw new Exception("Invalid pressure source type selection");

						// Active altitude column follows the same mapping; the hygrometer choice
						// uses its geopotential altitude column.
						if (altitudeSource == AltitudeSource.RADIOSONDE_GEOPOT_ALTITUDE)
						{
							radiosondeController.RadiosondeData.AltitudeIndex = radiosondeController.RadiosondeData.RadiosondeGeopotAltitudeIndex;
						}
						else if (altitudeSource == AltitudeSource.GPS_ALTITUDE)
						{
							radiosondeController.RadiosondeData.AltitudeIndex = radiosondeController.RadiosondeData.GPSAltitudeIndex;
						}
						else if (altitudeSource == AltitudeSource.HYGROMETER_INTERSEMA_GEOPOT_ALTITUDE)
						{
							if (!HygrometerAttached)
								throw new Exception("No hygrometer data available for altitude selection");
							radiosondeController.RadiosondeData.AltitudeIndex = hygrometerController.HygroData.HygrometerGeopotAltitudeIndex;
						}

						// No wind recalculations necessary
						Message message = new Message(MessageCategory.OPTIONS_MENU, "Recalculate From Pressure Or Altitude Change");
						// Listeners for this message recalculate derived fields; this handler's
						// own case for it recomputes the difference columns.
						MessageHandler.Instance.SendMessage(message);

						// Show the default, potentially new curves
						controllers[primaryControllerIndex].ShowDefaultPlot();
						// Information panels are cleared and then refilled through the callback so
						// no stale values from the old source remain.
						ClearGUIInformationDisplays();
						UpdateAllGUIInfo();
						ErrorStatusHandler.ReportStatusMessage("New pressure / altitude source: " + pressureSourceStr + ", " + altitudeSourceStr);
					}

					// Runs whether or not the dialog was accepted, so the progress indicator ends
					// at complete in both cases.
					setProgress(100);
					break;

				case "Output fle2.dat file":
					OutputFle2File();
					break;

				// File name is the lowercased flight number then the zero-padded launch year,
				// month and day, e.g. flight "AB12" launched in month 3, day 7 gives
				// "ab12_YYYY_03_07_fleout.dat".
				case "Output fleout.dat file":
					if (!RadiosondeAttached)
						throw new Exception("No radiosonde data/controller present for fleout.dat output");
					string outputFolderFleout = radiosondeController.RadiosondeData.DataSet.GetFileOutputDirectory();
					string fleoutPath = Path.Combine(outputFolderFleout, string.Format("{0}_{1:d4}_{2:d2}_{3:d2}_fleout.dat",
						radiosondeController.RadiosondeData.FlightNumber.ToLower(),
						radiosondeController.RadiosondeData.LaunchDateTime.Year,
						radiosondeController.RadiosondeData.LaunchDateTime.Month,
						radiosondeController.RadiosondeData.LaunchDateTime.Day));
					// Hygrometer data is written only when attached and the outputWaterVaporData
					// setting is on; ozone and COBALD data are written whenever attached.
					FileHelper.WriteFlightEditedDatFile(
							fleoutPath,
							true,
							radiosondeController.RadiosondeData,
							OzonesondeAttached ? ozonesondeController.OzonesondeData : null,
							(HygrometerAttached && Properties.Settings.Default.outputWaterVaporData) ? hygrometerController.HygroData : null,
							COBALDAttached ? cobaldController.CobaldData : null,
							setProgress);
					ErrorStatusHandler.ReportStatusMessage("Wrote " + new FileInfo(fleoutPath).Name);
					break;

				// Output name combines a sonde type that depends on whether a hygrometer is
				// attached, the full launch timestamp, and a normalized station tag.
				case "Output ICARTT DCOTSS file":
					if (!RadiosondeAttached)
						throw new Exception("No radiosonde data/controller present for ICARTT DCOTSS output");
					DateTime launchTimeICARTT_DCOTSS = radiosondeController.RadiosondeData.LaunchDateTime;
					String outputFolderICARTT_DCOTSS = radiosondeController.RadiosondeData.DataSet.GetFileOutputDirectory();
					string icarttPath_DCOTSS = "";
					// Station text is lowercased with spaces, commas and underscores removed, e.g.
					// "Boulder, CO" becomes "boulderco", which then matches "boulder" below and
					// becomes "BoulderCO".
					string stationLocation = radiosondeController.RadiosondeData.StationLocation.ToLower().Replace(" ", "").Replace(",", "").Replace("_", "");
					// Only a few recognized substrings are mapped to fixed tags; any other station
					// keeps its normalized lowercase form in the file name.
					if (stationLocation.Contains("boulder"))
						stationLocation = "BoulderCO";
					else if ((stationLocation.Contains("corpus")) || (stationLocation.Contains("tamucc")))
						stationLocation = "CorpusChristiTX";
					else if (stationLocation.Contains("forks"))
						stationLocation = "GrandForksND";
					else if (stationLocation.Contains("salina"))
						stationLocation = "SalinaKS";
					if (HygrometerAttached)
					{
						string sondeType = "DCOTSS-Ozone-H2O";
						icarttPath_DCOTSS = Path.Combine(outputFolderICARTT_DCOTSS,
								  string.Format("{0}_Sondes_{1:d4}{2:d2}{3:d2}{4:d2}{5:d2}{6:d2}_RA_{7}.ict",
								  sondeType,
								  launchTimeICARTT_DCOTSS.Year, launchTimeICARTT_DCOTSS.Month, launchTimeICARTT_DCOTSS.Day,
								  launchTimeICARTT_DCOTSS.Hour, launchTimeICARTT_DCOTSS.Minute, launchTimeICARTT_DCOTSS.Second,
								  stationLocation));
					}
					else
					{
						string sondeType = "DCOTSS-Ozone";
						icarttPath_DCOTSS = Path.Combine(outputFolderICARTT_DCOTSS,
								  string.Format("{0}_Sondes_{1:d4}{2:d2}{3:d2}{4:d2}{5:d2}{6:d2}_RA_{7}.ict",
								  sondeType,
								  launchTimeICARTT_DCOTSS.Year, launchTimeICARTT_DCOTSS.Month, launchTimeICARTT_DCOTSS.Day,
								  launchTimeICARTT_DCOTSS.Hour, launchTimeICARTT_DCOTSS.Minute, launchTimeICARTT_DCOTSS.Second,
								  stationLocation));
					}
					FileHelper.Write_NASA_DCOTSS_ICARTT(
							icarttPath_DCOTSS,
							radiosondeController.RadiosondeData,
							OzonesondeAttached ? ozonesondeController.OzonesondeData : null,
							HygrometerAttached ? hygrometerController.HygroData : null,
							setProgress);
					ErrorStatusHandler.ReportStatusMessage("Wrote " + icarttPath_DCOTSS);
					break;

				// Hygrometer flights get an FPH or CFH prefix; otherwise the station location is
				// embedded in the name.
				case "Output ICARTT file":
					if (!RadiosondeAttached)
						throw new Exception("No radiosonde data/controller present for ICARTT output");
					DateTime launchTimeICARTT = radiosondeController.RadiosondeData.LaunchDateTime;
					String outputFolderICARTT = radiosondeController.RadiosondeData.DataSet.GetFileOutputDirectory();
					string icarttPath = "";
					// The file name prefix becomes CFH when the hygrometer data reports IsCFH,
					// otherwise it stays FPH.
					if (HygrometerAttached)
					{
						string sondeType = "FPH";
						if (hygrometerController.HygroData.IsCFH)
							sondeType = "CFH";
						icarttPath = Path.Combine(outputFolderICARTT,
								  string.Format("{0}_SBal_{1:d4}{2:d2}{3:d2}{4:d2}{5:d2}{6:d2}_R0.ict",
								  sondeType,
								  launchTimeICARTT.Year, launchTimeICARTT.Month, launchTimeICARTT.Day,
								  launchTimeICARTT.Hour, launchTimeICARTT.Minute, launchTimeICARTT.Second));
					}
					else
					{
						// Replace the separators in the station location with dashes
						String icarttStationLocation = radiosondeController.RadiosondeData.StationLocation;
						// ", " is replaced before single spaces and commas, so "Boulder, CO"
						// becomes "Boulder-CO" rather than "Boulder--CO".
						icarttStationLocation = icarttStationLocation.Replace(", ", "-");
						icarttStationLocation = icarttStationLocation.Replace(" ", "-");
						icarttStationLocation = icarttStationLocation.Replace(",", "-");

						icarttPath = Path.Combine(outputFolderICARTT,
								  string.Format("FRAPPE-DALMELIA-O3-Tether-{0}_SONDES_{1:d4}{2:d2}{3:d2}{4:d2}{5:d2}{6:d2}_R0.ict",
								  icarttStationLocation,
								  launchTimeICARTT.Year, launchTimeICARTT.Month, launchTimeICARTT.Day,
								  launchTimeICARTT.Hour, launchTimeICARTT.Minute, launchTimeICARTT.Second));
					}
					FileHelper.WriteICARTT(icarttPath,
							radiosondeController.RadiosondeData,
							OzonesondeAttached ? ozonesondeController.OzonesondeData : null,
							HygrometerAttached ? hygrometerController.HygroData : null,
							setProgress);
					ErrorStatusHandler.ReportStatusMessage("Wrote " + icarttPath);

					break;

				// This case and the following output cases read radiosondeController without an
				// attachment check.
				case "Output l100 file":
					RadiosondeData rd2 = radiosondeController.RadiosondeData;
					OzonesondeData od2 = OzonesondeAttached ? ozonesondeController.OzonesondeData : null;
					HygrometerData hd2 = null;

					// Water vapor goes to the L100 file only when the setting allows it; otherwise
					// a status message records that it was left out.
					if (HygrometerAttached)
					{
						if (Properties.Settings.Default.outputWaterVaporData)
							hd2 = hygrometerController.HygroData;
						else
							ErrorStatusHandler.ReportStatusMessage("Water vapor data present, but output disabled for LEV/L100 file");
					}

					string outputFolderL100 = radiosondeController.RadiosondeData.DataSet.GetFileOutputDirectory();

					// File name uses the trimmed, lowercased flight number and the launch year,
					// month, day and hour, each zero-padded.
					string l100Path = Path.Combine(outputFolderL100, string.Format("{0}_{1:d4}_{2:d2}_{3:d2}_{4:d2}.l100",
							  rd2.FlightNumber.Trim().ToLower(), rd2.LaunchDateTime.Year, rd2.LaunchDateTime.Month, rd2.LaunchDateTime.Day,
							  rd2.LaunchDateTime.Hour));
					// L100 and LEV share one writer; they differ in the numeric argument passed
					// here (0.1 versus 0.25 for LEV).
					FileHelper.WriteL100OrLEV(l100Path, rd2, od2, hd2, 0.1, setProgress);
					ErrorStatusHandler.ReportStatusMessage("Wrote " + l100Path);
					break;

				// Unlike L100, no status message is reported when water vapor output is disabled.
				case "Output lev file":
					RadiosondeData rd3 = radiosondeController.RadiosondeData;
					OzonesondeData od3 = OzonesondeAttached ? ozonesondeController.OzonesondeData : null;
					HygrometerData hd3 = null;

					if (HygrometerAttached)
					{
						if (Properties.Settings.Default.outputWaterVaporData)
							hd3 = hygrometerController.HygroData;
					}

					string outputFolderLev = radiosondeController.RadiosondeData.DataSet.GetFileOutputDirectory();

					string levPath;
					// The outputWaterVaporData setting also selects the file form: a ".lev2" name
					// built from the first two flight-number characters, or the longer ".lev" name
					// with the hour.
					if (Properties.Settings.Default.outputWaterVaporData)
					{
						if (rd3.FlightNumber.Length < 2)
							throw new Exception("Invalid flight number for LEV output");
						// For flight number "AB12" the name is "ab" followed by the eight-digit
						// year-month-day and ".lev2".
						levPath = Path.Combine(outputFolderLev, string.Format("{0}{1:d4}{2:d2}{3:d2}.lev2",
								rd3.FlightNumber.Trim().ToLower().Substring(0, 2), rd3.LaunchDateTime.Year, rd3.LaunchDateTime.Month, rd3.LaunchDateTime.Day));
					}
					else
					{
						levPath = Path.Combine(outputFolderLev, string.Format("{0}_{1:d4}_{2:d2}_{3:d2}_{4:d2}.lev",
							  rd3.FlightNumber.Trim().ToLower(), rd3.LaunchDateTime.Year, rd3.LaunchDateTime.Month, rd3.LaunchDateTime.Day,
							  rd3.LaunchDateTime.Hour));
					}

					FileHelper.WriteL100OrLEV(levPath, rd3, od3, hd3, 0.25, setProgress);
					ErrorStatusHandler.ReportStatusMessage("Wrote " + levPath);
					break;

				// Requires a hygrometer; ozone data is passed along when attached.
				case "Output hygrometer binned uncertainty file":
					RadiosondeData rd4 = radiosondeController.RadiosondeData;
					OzonesondeData od4 = OzonesondeAttached ? ozonesondeController.OzonesondeData : null;
					HygrometerData hd4 = null;

					if (HygrometerAttached)
						hd4 = hygrometerController.HygroData;

					if (hd4 == null)
						throw new Exception("No hygrometer data for outputting binned hygro uncertainty file");

					string outputFolderHygUncert = radiosondeController.RadiosondeData.DataSet.GetFileOutputDirectory();
					// Unlike the other outputs, the flight number is used exactly as stored,
					// without trimming or lowercasing.
					string hyguncertPath = Path.Combine(outputFolderHygUncert, string.Format("{0}_{1:d4}_{2:d2}_{3:d2}_hygro_uncertainty.csv",
							  rd4.FlightNumber, rd4.LaunchDateTime.Year, rd4.LaunchDateTime.Month, rd4.LaunchDateTime.Day));
					FileHelper.WriteBinnedUncertaintyFile(hyguncertPath, rd4, od4, hd4);
					ErrorStatusHandler.ReportStatusMessage("Wrote " + hyguncertPath);
					break;

				// Missing ozone data is reported as a status error and the case exits without
				// writing.
				case "Output NetCDF ozone file for the DALMELIA NCEI BEDI project":
					RadiosondeData rd6 = radiosondeController.RadiosondeData;

					if (!OzonesondeAttached)
					{
						ErrorStatusHandler.ReportStatusErrorMessage("No ozonesonde data for netcdf output");
						break;
					}

					OzonesondeData od6 = OzonesondeAttached ? ozonesondeController.OzonesondeData : null;

					DateTime startTimeNetCDF = rd6.LaunchDateTime;
					// End date is taken from the last row of the data set and the creation date
					// from the current UTC clock; both appear in the file name after the launch
					// date.
					DateTime endTimeNetCDF = rd6.DataSet.Last().DateTime;
					DateTime createTimeNetCDF = DateTime.UtcNow;

					string outputFolderNetcdf = radiosondeController.RadiosondeData.DataSet.GetFileOutputDirectory();
					// The flight number is uppercased and trimmed, and dates are zero-padded,
					// giving start, end and creation stamps prefixed with s, e and c.
					string netcdfPath = Path.Combine(outputFolderNetcdf, string.Format("NORREVIA-ALMEDOR-OZWV_v1.0_Ozonesonde_{0}_s{1:d4}{2:d2}{3:d2}_e{4:d4}{5:d2}{6:d2}_c{7:d4}{8:d2}{9:d2}.nc",
					rd6.FlightNumber.ToUpper().Trim(), startTimeNetCDF.Year, startTimeNetCDF.Month, startTimeNetCDF.Day, endTimeNetCDF.Year, endTimeNetCDF.Month, endTimeNetCDF.Day, createTimeNetCDF.Year, createTimeNetCDF.Month, createTimeNetCDF.Day));
					FileHelper.WriteNetCDF_BEDI_File(netcdfPath, rd6, od6, null, FileHelper.BEDIFileType.OZONE);
					ErrorStatusHandler.ReportStatusMessage("Wrote " + netcdfPath);
					break;

				// Water vapor counterpart of the ozone NetCDF output, passing hygrometer data and
				// BEDIFileType.WATER instead.
				case "Output NetCDF water file for the DALMELIA NCEI BEDI project":
					RadiosondeData rd7 = radiosondeController.RadiosondeData;

					if (!HygrometerAttached)
					{
						ErrorStatusHandler.ReportStatusErrorMessage("No hygro data for netcdf output");
						break;
					}

					HygrometerData hd7 = hygrometerController.HygroData;

					DateTime startTimeNetCDF2 = rd7.LaunchDateTime;
					DateTime endTimeNetCDF2 = rd7.DataSet.Last().DateTime;
					DateTime createTimeNetCDF2 = DateTime.UtcNow;

					string outputFolderNetcdf2 = radiosondeController.RadiosondeData.DataSet.GetFileOutputDirectory();
					string netcdfPath2 = Path.Combine(outputFolderNetcdf2, string.Format("NORREVIA-ALMEDOR-OZWV_v1.0_WaterVapor_{0}_s{1:d4}{2:d2}{3:d2}_e{4:d4}{5:d2}{6:d2}_c{7:d4}{8:d2}{9:d2}.nc",
					rd7.FlightNumber.ToUpper().Trim(), startTimeNetCDF2.Year, startTimeNetCDF2.Month, startTimeNetCDF2.Day, endTimeNetCDF2.Year, endTimeNetCDF2.Month, endTimeNetCDF2.Day, createTimeNetCDF2.Year, createTimeNetCDF2.Month, createTimeNetCDF2.Day));
					FileHelper.WriteNetCDF_BEDI_File(netcdfPath2, rd7, null, hd7, FileHelper.BEDIFileType.WATER);
					ErrorStatusHandler.ReportStatusMessage("Wrote " + netcdfPath2);
					break;

				// Also reached from the delayed timer after SetupGUI; the dialog edits radiosonde
				// and, if attached, ozonesonde launch data.
				case "Adjust Surface/Launch Information":
					if (!RadiosondeAttached)
						throw new Exception("No radiosonde attached");

					SurfaceLaunchInfo sli = new SurfaceLaunchInfo(
								  radiosondeController.RadiosondeData,
								  OzonesondeAttached ? ozonesondeController.OzonesondeData : null);

					// Recalculation, plot and display updates run only on OK.
					if (sli.ShowDialog() == DialogResult.OK)
					{
						// Broadcast so controllers can recompute from the new launch data; this
						// handler's case for it recomputes the difference columns.
						Message message = new Message(MessageCategory.OPTIONS_MENU, "New Surface or Launch Info");
						MessageHandler.Instance.SendMessage(message);

						// Update the background current display field
						if (OzonesondeAttached)
						{
							displayGUI.SetBackgroundCurrentDisplay(ozonesondeController.OzonesondeData.BackgroundCurrent);
						}

						controllers[primaryControllerIndex].ShowDefaultPlot();
						ClearGUIInformationDisplays();
						UpdateAllGUIInfo();
						ErrorStatusHandler.ReportStatusMessage("Adjusted launch/surface information and recalculated fields");
					}

					break;

				// Builds the list of fields the manipulation dialog may edit, preferring raw
				// columns and falling back to derived ones when a raw column is absent (index <
				// 0).
				case "Manipulate Data":
					RadiosondeData rd = radiosondeController.RadiosondeData;
					DataSet dataSet = rd.DataSet;
					OzonesondeData od = null;

					if (ozonesondeController != null)
						od = ozonesondeController.OzonesondeData;

					var manipFields = new System.Collections.Generic.List<FieldInfo>();
					// Example: with no raw pressure column, RadiosondePressureRawIndex is negative
					// and the calibrated pressure column is offered instead.
					var pressureIndex = rd.RadiosondePressureRawIndex;
					if (pressureIndex < 0) pressureIndex = rd.RadiosondePressureIndex;
					var temperatureIndex = rd.RadiosondeRawTemperatureIndex;
					if (temperatureIndex < 0) temperatureIndex = rd.RadiosondeTemperatureIndex;
					var humidityIndex = rd.RadiosondeRawHumidityIndex;
					if (humidityIndex < 0) humidityIndex = rd.RadiosondeHumidityIndex;
					if (pressureIndex >= 0)
						manipFields.Add(new FieldInfo(dataSet, pressureIndex));
					if (temperatureIndex >= 0)
						manipFields.Add(new FieldInfo(dataSet, temperatureIndex));
					if (humidityIndex >= 0)
						manipFields.Add(new FieldInfo(dataSet, humidityIndex));

					// Ozone cell current and pump temperature are offered whenever ozone data
					// exists.
					if (od != null)
					{
						manipFields.Add(new FieldInfo(dataSet, od.OzoneCellCurrentIndex));
						manipFields.Add(new FieldInfo(dataSet, od.PumpTemperatureIndex));
					}

					// PostManipCalculations is passed as the callback so the dialog can trigger
					// recalculation of the affected instrument after each edit.
					ManipDialog md = new ManipDialog(dataSet, rd.ElapsedMinutesIndex, rd.AltitudeIndex, rd.PressureIndex,
							  manipFields, PostManipCalculations);

					md.ShowDialog();
					break;

				// Returns false when the radiosonde, GPS latitude/longitude/altitude columns or a
				// station latitude are missing.
				case "Show Flight Trajectory on Map":
					if (!RadiosondeAttached)
						return false;

					rd = radiosondeController.RadiosondeData;
					dataSet = rd.DataSet;

					if ((rd.GPSLatitudeIndex < 0) || (rd.GPSLongitudeIndex < 0) || (rd.GPSAltitudeIndex < 0))
						return false;

					if (Double.IsNaN(rd.StationLatitude))
						return false;

					List<double> latitudeList = new List<double>();
					List<double> longitudeList = new List<double>();
					List<double> altitudeList = new List<double>();
					List<double> numSatsList = null;

					if (rd.GPSNumSatsIndex >= 0)
						numSatsList = new List<double>();

					// Track points start at the launch row and run to the end of the data set.
					int latLonPressureStartIndex = dataSet.LaunchIndex;
					// Turn position is made relative to the list start; e.g. launch row 120 and
					// turn row 3120 give 3000, the list position of the turn row.
					int riseEndIndex = dataSet.TurnIndex - dataSet.LaunchIndex;

					// Satellite counts are collected only when a satellite-count column exists,
					// otherwise numSatsList stays null.
					for (int rowIndex = latLonPressureStartIndex; rowIndex < dataSet.Count; rowIndex++)
					{
						DataRow row = dataSet[rowIndex];

						latitudeList.Add(row[rd.GPSLatitudeIndex]);
						longitudeList.Add(row[rd.GPSLongitudeIndex]);
						altitudeList.Add(row[rd.GPSAltitudeIndex]);

						if (rd.GPSNumSatsIndex >= 0)
							numSatsList.Add(row[rd.GPSNumSatsIndex]);
					}

					// Stations at or south of -80 degrees latitude use the polar map, which reads
					// the radiosonde data directly and gets no satellite markers.
					if (rd.StationLatitude <= -80.0)
					{
						TrajectoryMapSouthPole trajMap = new TrajectoryMapSouthPole(rd);
						trajMap.Show(displayGUI.GetWindowHandle());
					}
					else
					{
						// Shown as an owned window of the main form, so the collected lists and
						// turn offset drive what it draws.
						TrajectoryMap trajMap = new TrajectoryMap(latitudeList, longitudeList, altitudeList, numSatsList, riseEndIndex);
						trajMap.Show(displayGUI.GetWindowHandle());

						// Both lists start empty, so the later comparison works even when no MLS
						// data is loaded.
						List<SatelliteCoincidenceForMapping> mlsSatelliteCoincidences = new List<SatelliteCoincidenceForMapping>();
						List<SatelliteCoincidenceForMapping> mlsOzoneSatelliteCoincidences = new List<SatelliteCoincidenceForMapping>();
						// Hygrometer MLS data takes precedence; ozonesonde MLS data is read only
						// when no hygrometer is attached.
						if (HygrometerAttached)
						{
							SatelliteWaterDataSet mlsData = hygrometerController.HygroData.MLSDataSet;
							if (mlsData != null)
							{
								// Latitude, longitude and time lists are zipped element by
								// element, truncating to the shortest; entries with NaN
								// coordinates or a year not after 2003 are dropped.
								mlsSatelliteCoincidences = mlsData.MLSProfileLatitudeList.Zip(mlsData.MLSProfileLongitudeList, (lat, lon) => (lat, lon))
									.Zip(mlsData.MLSProfileDateTimeList, (a, dateTime) => (a.lat, a.lon, dateTime))
									.Where(m => (!Double.IsNaN(m.lat)) && (!Double.IsNaN(m.lon)) && (m.dateTime.Year > 2003))
									.Select(m => {
										return new SatelliteCoincidenceForMapping(m.lat, m.lon, m.dateTime);
									}).ToList();
							}
						}
						else if (OzonesondeAttached)
						{
							SatelliteOzoneProfileDataSet mlsData = ozonesondeController.OzonesondeData.MLSDataSet;
							if (mlsData != null)
							{
								mlsOzoneSatelliteCoincidences = mlsData.MLSProfileLatitudeList.Zip(mlsData.MLSProfileLongitudeList, (lat, lon) => (lat, lon))
									.Zip(mlsData.MLSProfileDateTimeList, (a, dateTime) => (a.lat, a.lon, dateTime))
									.Where(m => (!Double.IsNaN(m.lat)) && (!Double.IsNaN(m.lon)) && (m.dateTime.Year > 2003))
									.Select(m => {
										return new SatelliteCoincidenceForMapping(m.lat, m.lon, m.dateTime);
									}).ToList();
							}
						}

						// At most one list can be non-empty, so taking the longer one simply picks
						// whichever was filled.
						List<SatelliteCoincidenceForMapping> coincidencesForMapping = mlsSatelliteCoincidences;
						if (mlsOzoneSatelliteCoincidences.Count > coincidencesForMapping.Count)
							coincidencesForMapping = mlsOzoneSatelliteCoincidences;

						trajMap.AddMLSSatelliteMarkers(coincidencesForMapping);
					}
					break;

				// Broadcasts "Program Settings Updated" only when the settings dialog is accepted.
				case "Program Settings":
					SkySondeSettingsDialog skySondeSettingsDialog = new SkySondeSettingsDialog();
					if (skySondeSettingsDialog.ShowDialog() == DialogResult.OK)
					{
						MessageHandler.Instance.SendMessage(new Message(MessageCategory.OPTIONS_MENU,
								  "Program Settings Updated"));
					}
					break;

				// Turns a settings change into two further broadcasts: one for MLS coincidence
				// thresholds and one for wind recalculation.
				case "Program Settings Updated":
					Message message2 = new Message(MessageCategory.OPTIONS_MENU, "mls coincidence thresholds changed");
					MessageHandler.Instance.SendMessage(message2);

					Message windsMessage = new Message(MessageCategory.OPTIONS_MENU, "Recalculate winds");
					MessageHandler.Instance.SendMessage(windsMessage);
					break;

				// Opens a modal viewer on the whole radiosonde data set.
				case "View Entire Data Set":
					DataSetViewer dataSetViewer = new DataSetViewer(radiosondeController.RadiosondeData.DataSet);
					dataSetViewer.ShowDialog();
					break;

				// On failure the case returns false immediately, skipping recalculation and
				// display updates.
				case "Calculate pressure offset":
					bool success = radiosondeController.RadiosondeData.CalculatePressureOffset();
					if (success)
					{
						ErrorStatusHandler.ReportStatusMessage(string.Format(
								  "Pressure offset calculated successfully ({0:0.00} mb)", radiosondeController.RadiosondeData.CurrentPressureOffset));
					}
					else
					{
						ErrorStatusHandler.ReportStatusErrorMessage("Unable to calculate pressure offset");
						return false;
					}

					// The total-column stop row depends on pressure, so it is recomputed after the
					// offset changes.
					if (OzonesondeAttached)
						ozonesondeController.OzonesondeData.CalculateTotalColumnStopRowIndex();

					// Triggers dependent recalculations, including this class's difference
					// columns, before curves and markers are redrawn.
					Message pressOffsetMessage = new Message(MessageCategory.OPTIONS_MENU, "Recalculate From Pressure Or Altitude Change");
					MessageHandler.Instance.SendMessage(pressOffsetMessage);
					displayGUI.GetPlotControl().UpdateCurves();
					displayGUI.GetPlotControl().UpdateMarkers();
					displayGUI.GetPlotControl().RefreshPlot();
					ClearGUIInformationDisplays();
					UpdateAllGUIInfo();
					setProgress(100);
					break;

				// Internal follow-up message; recomputes the difference columns from the current
				// pressure and altitude columns.
				case "Recalculate From Pressure Or Altitude Change":
					CalculatePressureAltitudeDifferences();
					break;

				case "New Surface or Launch Info":
					CalculatePressureAltitudeDifferences();
					break;

				// Flag changes affect the hygrometer difference rows, which use the GPS flag, so
				// differences are recomputed before displays refresh.
				case "Flags Changed":
					CalculatePressureAltitudeDifferences();
					ClearGUIInformationDisplays();
					UpdateAllGUIInfo();
					break;

				// Missing instruments are reported through ErrorStatusHandler; the dialog is
				// opened modeless with Show.
				case "Ozone laminae gravity/rossby wave analysis":
					if (!RadiosondeAttached)
						ErrorStatusHandler.ReportError("No radiosonde data for laminae analysis", "");
					if (!OzonesondeAttached)
						ErrorStatusHandler.ReportError("No ozonesonde data for laminae analysis", "");
					WaveLaminaeIdentificationDialog waveLaminaeIdentificationDialog = new WaveLaminaeIdentificationDialog(radiosondeController.RadiosondeData, ozonesondeController.OzonesondeData);
					waveLaminaeIdentificationDialog.Show();
					break;

				// Notes are written back only if the editor closes with OK.
				case "View flight notes":
					if (RadiosondeAttached)
					{
						NotesEditor ne = new NotesEditor();
						ne.LoadNotes(radiosondeController.RadiosondeData.NotesAboutTheFlight);
						if (ne.ShowDialog() == DialogResult.OK)
						{
							radiosondeController.RadiosondeData.NotesAboutTheFlight = ne.GetNotes();
						}
					}
					break;

				default:
					result = false;
					break;
			}

			return result;
		}

		/// <summary>
		/// Only "Adjust pressure offset" is recognized; any other name returns false but still
		/// refreshes plots and displays. Any exception is reported and not rethrown.
		/// </summary>
		protected bool AdjustValue(string name, object value)
		{
			bool result = true;

			try
			{
				// Applies a new pressure offset, then recomputes whichever altitude depends on
				// pressure for the current altitude source.
				if (name == "Adjust pressure offset")
				{
					// The value must be a boxed double; any other boxed type makes this cast
					// throw, which the catch below reports.
					double val = (double)value;
					if (!RadiosondeAttached)
						throw new Exception("Radiosonde data needed for pressure offset");
					// The geometric correction flag is set only when OffsetRadiosondePressure
					// reports that the offset was applied.
					bool setIt = radiosondeController.RadiosondeData.OffsetRadiosondePressure(val);
					if (setIt)
					{
						radiosondeController.RadiosondeData.GeometricPressureOffsetCorrectionApplied = true;
					}
					// Recalculate the altitude of the current altitude source from the offset pressure
					if (radiosondeController.RadiosondeData.AltitudeSourceType == AltitudeSource.RADIOSONDE_GEOPOT_ALTITUDE)
					{
						radiosondeController.RadiosondeData.CalculateRadiosondeGeopotAltitude();
					}
					else if (radiosondeController.RadiosondeData.AltitudeSourceType == AltitudeSource.HYGROMETER_INTERSEMA_GEOPOT_ALTITUDE)
					{
						if (!HygrometerAttached)
							throw new Exception("No hygrometer data available to offset hygrometer pressure");
						hygrometerController.HygroData.CalculateHygrometerGeopotAltitude();
					}
					else if (radiosondeController.RadiosondeData.AltitudeSourceType == AltitudeSource.GPS_ALTITUDE)
					{
						// GPS altitude does not depend on the pressure, so nothing to recalculate
					}
					else
						throw new Exception("Unrecognized altitude source when adjusting pressure value in MultiController");

					// Total-column stop row depends on pressure and is refreshed after the offset.
					if (OzonesondeAttached)
						ozonesondeController.OzonesondeData.CalculateTotalColumnStopRowIndex();

					// Same recalculation broadcast as the other pressure changes, so the
					// difference columns follow the new offset.
					Message pressOffsetMessage = new Message(MessageCategory.OPTIONS_MENU, "Recalculate From Pressure Or Altitude Change");
					MessageHandler.Instance.SendMessage(pressOffsetMessage);
					setProgress(100);
				}
				else
				{
					result = false;
				}

				// Redraw and display refresh happen after any recalculation so they show updated
				// values.
				displayGUI.GetPlotControl().UpdateCurves();
				displayGUI.GetPlotControl().UpdateMarkers();
				displayGUI.GetPlotControl().RefreshPlot();
				ClearGUIInformationDisplays();
				UpdateAllGUIInfo();
				setProgress(100);
			}
			catch (Exception ex)
			{
				// Full exception text is passed as the detail, and the method still returns its
				// current result.
				ErrorStatusHandler.ReportError("Error adjusting value", ex.ToString());
			}

			return result;
		}

		/// <summary>
		/// Callback from the manipulation dialog after a field is edited; the edited field's index
		/// decides which instrument recalculates, then plots and displays refresh.
		/// </summary>
		protected virtual void PostManipCalculations(int fieldIndex)
		{
			var rd = radiosondeController.RadiosondeData;
			var dataSet = rd.DataSet;

			OzonesondeData od = null;
			if (OzonesondeAttached)
				od = ozonesondeController.OzonesondeData;

			// Records the edited field's header name once, so repeated edits of one field do not
			// duplicate the entry.
			if (!dataSet.ManipulatedFieldsList.Contains(dataSet.HeaderDict.GetHeaderFieldName(fieldIndex)))
				dataSet.ManipulatedFieldsList.Add(dataSet.HeaderDict.GetHeaderFieldName(fieldIndex));

			// Progress is reset to 0 before recalculation and set to 100 at the end.
			setProgress(0);
			// Radiosonde indices are checked before ozone ones; an index matching none of the
			// branches only triggers the refresh below.
			if (fieldIndex == rd.RadiosondePressureRawIndex || fieldIndex == rd.RadiosondePressureIndex)
			{
				// After editing raw pressure, reapplying the current offset rebuilds the offset
				// pressure from the edited raw values before the radiosonde recalculation.
				if (fieldIndex == rd.RadiosondePressureRawIndex)
					rd.OffsetRadiosondePressure(rd.CurrentPressureOffset); //PressureIndex now set to raw
				rd.InitialCalculations();
			}
			else if (fieldIndex == rd.RadiosondeRawTemperatureIndex || fieldIndex == rd.RadiosondeTemperatureIndex)
			{
				rd.InitialCalculations();
			}
			else if (fieldIndex == rd.RadiosondeRawHumidityIndex || fieldIndex == rd.RadiosondeHumidityIndex)
			{
				rd.InitialCalculations();
			}
			else if (fieldIndex == od.OzoneCellCurrentIndex || fieldIndex == od.PumpTemperatureIndex)
			{
				// Ozone derived fields are recomputed from the edited cell current or pump
				// temperature.
				od.InitialCalculations();
				ErrorStatusHandler.ReportStatusMessage("Recalculated fields after ozone data manipulation");
			}

			// Curves and markers are rebuilt so the plot reflects the recalculated columns.
			displayGUI.GetPlotControl().UpdateCurves();
			displayGUI.GetPlotControl().UpdateMarkers();
			displayGUI.GetPlotControl().RefreshPlot();
			ClearGUIInformationDisplays();
			UpdateAllGUIInfo();
			setProgress(100);
		}

		/// <summary>
		/// Delegates to the primary child; with no children this index lookup throws.
		/// </summary>
		public override void ShowDefaultPlot()
		{
			controllers[primaryControllerIndex].ShowDefaultPlot();
		}

		/// <summary>
		/// Writes the fle2.dat file, asking before overwriting an existing one; cancelling reports
		/// a status message and writes nothing.
		/// </summary>
		protected void OutputFle2File()
		{
			if (!RadiosondeAttached)
				throw new Exception("No radiosonde data/controller present for FLE2 output");
			// The confirmation dialog comes from the display GUI so it is shown by the GUI layer.
			ShowDialogDelegate okCancelDialog = displayGUI.ShowOKCancelDialog;
			string flightDir = radiosondeController.RadiosondeData.DataSet.GetFileOutputDirectory();
			// Name has no separator: flight number "AB12" gives "ab12fle2.dat".
			string fle2Path = Path.Combine(flightDir, radiosondeController.RadiosondeData.FlightNumber.ToLower() + "fle2.dat");
			// Only an existing file triggers the confirmation; a new file is written without
			// asking.
			if (File.Exists(fle2Path))
			{
				if (okCancelDialog("The fle2.dat file already exists, and will be overwritten.") != DialogResult.OK)
				{
					ErrorStatusHandler.ReportStatusMessage("Cancelled writing of " + new FileInfo(fle2Path).Name);
					return;
				}
			}
			// Unlike fleout, hygrometer data is included whenever a hygrometer is attached,
			// regardless of the water vapor output setting.
			FileHelper.WriteFlightEditedDatFile(
					fle2Path,
					false,
					radiosondeController.RadiosondeData,
					OzonesondeAttached ? ozonesondeController.OzonesondeData : null,
					HygrometerAttached ? hygrometerController.HygroData : null,
					COBALDAttached ? cobaldController.CobaldData : null,
					setProgress);
			ErrorStatusHandler.ReportStatusMessage("Wrote " + new FileInfo(fle2Path).Name);
		}
		#endregion

		/// <summary>
		/// Keeps the difference columns in the radiosonde data set up to date; called at startup
		/// and after every pressure, altitude, launch or flag change.
		/// </summary>
		private void CalculatePressureAltitudeDifferences()
		{
			// Without a radiosonde, its pressure column or GPS altitude, nothing is created or
			// updated and only a status message is reported.
			if (!RadiosondeAttached || (radiosondeController.RadiosondeData.RadiosondePressureIndex < 0) ||
					  (radiosondeController.RadiosondeData.GPSAltitudeIndex < 0))
			{
				ErrorStatusHandler.ReportStatusMessage("Missing fields for pressure/altitude diff calculation, skipping");
				return;
			}

			// Each column is added once with NaN as its initial value; later calls reuse the
			// stored index and overwrite values instead of adding duplicate columns.
			if (PressureDiffRadiosondeGPSIndex < 0)
				PressureDiffRadiosondeGPSIndex = radiosondeController.RadiosondeData.DataSet.AddColumn(
						  double.NaN, MultiHeaderNames.PressureDiffRadiosondeGPSStrings[0], "[mb]", FlagType.NONE);

			if (AltitudeDiffRadiosondeGPSIndex < 0)
				AltitudeDiffRadiosondeGPSIndex = radiosondeController.RadiosondeData.DataSet.AddColumn(
						  double.NaN, MultiHeaderNames.AltitudeDiffRadiosondeGPSStrings[0], "[km]", FlagType.NONE);

			// Hygrometer difference columns exist only when the hygrometer has both pressure and
			// geometric altitude columns.
			if (HygrometerAttached &&
					  (hygrometerController.HygroData.HygrometerPressureIndex >= 0) &&
					  (hygrometerController.HygroData.HygrometerGeometricAltitudeIndex >= 0))
			{
				if (PressureDiffHygrometerGPSIndex < 0)
					PressureDiffHygrometerGPSIndex = radiosondeController.RadiosondeData.DataSet.AddColumn(
							  double.NaN, MultiHeaderNames.PressureDiffHygrometerGPSStrings[0], "[mb]", FlagType.NONE);

				if (AltitudeDiffHygrometerGPSIndex < 0)
					AltitudeDiffHygrometerGPSIndex = radiosondeController.RadiosondeData.DataSet.AddColumn(
							  double.NaN, MultiHeaderNames.AltitudeDiffHygrometerGPSStrings[0], "[km]", FlagType.NONE);
			}

			// Every row is processed, including preflight rows, so the difference plots can show
			// all of them.
			DataSet ds = radiosondeController.RadiosondeData.DataSet;
			for (int i = 0; i < ds.Count; i++)
			{
				DataRow row = ds[i];
				// Radiosonde differences are computed for each row regardless of GPS flag, e.g.
				// 500.0 mb minus 498.5 mb stores 1.5.
				row[PressureDiffRadiosondeGPSIndex] = row[radiosondeController.RadiosondeData.RadiosondePressureIndex]
								  - row[radiosondeController.RadiosondeData.GPSGeopotPressureIndex];
				row[AltitudeDiffRadiosondeGPSIndex] = row[radiosondeController.RadiosondeData.RadiosondeGeometricAltitudeIndex]
								  - row[radiosondeController.RadiosondeData.GPSAltitudeIndex];

				if (PressureDiffHygrometerGPSIndex >= 0)
				{
					// Hygrometer differences are kept only where the row's GPS flag is good; other
					// rows get NaN so they drop out of the plots.
					if (row.GoodGPSFlag)
						row[PressureDiffHygrometerGPSIndex] = row[hygrometerController.HygroData.HygrometerPressureIndex]
										  - row[radiosondeController.RadiosondeData.GPSGeopotPressureIndex];
					else
						row[PressureDiffHygrometerGPSIndex] = double.NaN;
				}

				if (AltitudeDiffHygrometerGPSIndex >= 0)
				{
					if (row.GoodGPSFlag)
						row[AltitudeDiffHygrometerGPSIndex] = row[hygrometerController.HygroData.HygrometerGeometricAltitudeIndex]
										  - row[radiosondeController.RadiosondeData.GPSAltitudeIndex];
					else
						row[AltitudeDiffHygrometerGPSIndex] = double.NaN;
				}

			}
		}
	}
}
