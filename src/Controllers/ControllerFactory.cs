/*
 * Turns the path of a sounding data file into a ready-to-use controller. CreateController first
 * checks that the file exists and finds its description file: a .de1 file for names ending in
 * flt.dat or sec.dat, or a .rawconfig file for .raw files. It loads both through a DataLoader,
 * then picks a SoundingType from the description's instrument type or its attached-instrument
 * flags; the .nc, .lev, .lev2 and .l100 extensions override that choice. For sonde types it builds
 * a RadiosondeController first and passes its RadiosondeData to the ozonesonde, hygrometer and
 * COBALD controllers, all grouped under a MultiController. Each controller it returns has already
 * had InitialCalculations run.
 */
using System;
using System.IO;
using System.Windows.Forms;
using SkySonde_Processor.Messaging;
using SkySonde_Processor.DataModels;
using SkySonde_Processor.Classes;
using SkySonde_Processor.DataModels.Names;
using QuavedexLib;
using SkySonde_Processor.DataModels.HygrometerCalibration;
using HygrometerCalibration = SkySonde_Processor.DataModels.HygrometerCalibration;

namespace SkySonde_Processor.Controllers
{
	public class ControllerFactory
	{
		/// <summary>
		/// Throws if the file is missing, if no description file is found or chosen, if the
		/// instrument type is unknown, or if no type can be decided. In batch mode it never opens a
		/// dialog.
		/// </summary>
		public ControllerContainer CreateController(
			string filename,
			DataLoader.DataLoaderOptions dataLoaderOptions, 
			IDisplayGUI displayGUI,
            AbstractController.SetProgressDelegate setProgress)
		{
		    // Empties the MessageHandler singleton's processor list before any loading starts, so
		    // processors from an earlier call do not carry over into this one.
		    MessageHandler.Instance.ClearMessageProcessorList();
			//
			// Step 1, see if the file exists.
			//
			FileInfo fi = new FileInfo(filename);
			if (!fi.Exists) throw new Exception("File does not exist: " + fi.FullName);
			//
			// Step 2, figure out the file type.  We'll do this based on filename, but also use the contents in a sanity check
			//
			string fn = filename.ToLower();
			// Stays empty for extensions other than flt.dat, sec.dat and .raw, and is passed to
			// DataLoader as an empty string.
			string descFileName = "";
			SoundingType sType = ControllerFactory.SoundingType.UNKNOWN;
			if (fn.EndsWith("flt.dat") || fn.EndsWith("sec.dat"))
			{

				// Both suffixes are 7 characters, so Remove strips "flt.dat" or "sec.dat" from the
				// name. For example, "abc1flt.dat" becomes "abc1.de1" and "abc1sec.dat" becomes
				// "abc1sec.de1".
				string de1FName = fi.Name.Remove(fi.Name.Length - 7) + ".de1";
                if (fn.EndsWith("sec.dat")) de1FName = fi.Name.Remove(fi.Name.Length - 7) + "sec.de1";                
                string dirName = fi.Directory.ToString();
                string descrDirName = fi.Directory.ToString() + Path.DirectorySeparatorChar + "descriptions";
                string fullDescrDirName = "";
                // At a root directory there is no parent. fullDescrDirName then stays empty, and
                // the third probe below becomes just the separator followed by the .de1 name.
                if (fi.Directory.Parent != null)
                {
                    fullDescrDirName = fi.Directory.Parent.FullName + Path.DirectorySeparatorChar + "descriptions";
                }

				//
				// Step a, look for the .de1 file both in the same folder as the other files and one level up in a directory called "descriptions"
				//
				FileInfo de1FInfo = new FileInfo(dirName + Path.DirectorySeparatorChar + de1FName);
				// Search order: the data file's own folder, then its "descriptions" subfolder,
				// then a "descriptions" folder beside the data folder. The first match wins.
				if (de1FInfo.Exists)
					descFileName = de1FInfo.FullName;
				else
				{
					de1FInfo = new FileInfo(descrDirName + Path.DirectorySeparatorChar + de1FName);
					if (de1FInfo.Exists)
						descFileName = de1FInfo.FullName;
					else
					{
                        de1FInfo = new FileInfo(fullDescrDirName + Path.DirectorySeparatorChar + de1FName);
                        if (de1FInfo.Exists)
                            descFileName = de1FInfo.FullName;
                    }
				}
				if (descFileName == "")
				{
					// Batch runs cannot show a dialog, so a missing description file is fatal
					// there.
					if (displayGUI.IsBatchMode()) throw new Exception("No DE1 description file found");
					//Ask user for the DE1 description file
					OpenFileDialog dlg = new OpenFileDialog();
					dlg.Filter = "DE1 Description Files (*.de1)|*.de1";
					dlg.Title = "Open DE1 Description File";
					dlg.FileName = de1FName;
					// The process current directory is saved and restored after an OK result,
					// because browsing in the dialog can change it.
					string savedCurrentDirectory = Environment.CurrentDirectory;
					if (dlg.ShowDialog() == DialogResult.OK)
					{
						de1FInfo = new FileInfo(dlg.FileName);
						Environment.CurrentDirectory = savedCurrentDirectory;
						if (de1FInfo.Exists)
							descFileName = de1FInfo.FullName;
						else throw new Exception("Could not find DE1 file");
					}
					else throw new Exception("DE1 description file needed");
				}
			}
            else if (fn.EndsWith(".raw"))
            {
                // Swaps the extension for .rawconfig, so "run7.raw" becomes "run7.rawconfig". Only
                // the data file's own folder is searched, with no fallback.
                string configFname = fi.Name.Substring(0, fi.Name.Length - fi.Extension.Length) + ".rawconfig";
                FileInfo configFInfo = new FileInfo(fi.Directory.ToString() + Path.DirectorySeparatorChar + configFname);
                if (!configFInfo.Exists) throw new Exception("Could not find .rawconfig file for " + fi.Name);
                descFileName = configFInfo.FullName;
            }

            sType = ControllerFactory.SoundingType.UNKNOWN;
            // The loader reads the data and description files. Its DescriptionDict, HeaderDict and
            // pressure and altitude source types drive every later choice.
            DataLoader dLoader = new DataLoader(filename, descFileName, dataLoaderOptions, setProgress);
            if (dLoader.Data.DescriptionDict!=null)
            { 			
                    // Trimmed and lower-cased before the switch. Removing " and cobald" lets, for
                    // example, "Ozone Sonde and COBALD" match "ozone sonde". COBALD support is
                    // decided separately, from the header.
                    string strInstrumentType = dLoader.Data.DescriptionDict.ValueOf(DescriptionNames.InstrumentTypeStrings, false).Trim().ToLower();
                    strInstrumentType = strInstrumentType.Replace(" and cobald", "");
                    if (strInstrumentType != "")
                    { 
                        // Both "water vapor sonde" and "snow white sonde" map to HYGROMETER. Any
                        // other non-empty string throws instead of falling back to the flags
                        // below.
                        switch (strInstrumentType)
                        {
                            case "ozone sonde":
                                sType = ControllerFactory.SoundingType.OZONESONDE;
                                break;
                            case "water vapor sonde":
                                sType = ControllerFactory.SoundingType.HYGROMETER;
                                break;
                            case "water vapor and ozone sonde":
                                sType = ControllerFactory.SoundingType.OZONESONDE_AND_HYGROMETER;
                                break;
                            case "snow white sonde":
                                sType = ControllerFactory.SoundingType.HYGROMETER;
                                break;
                            case "radiosonde":
                                sType = ControllerFactory.SoundingType.RADIOSONDE;
                                break;
                            default:
                                throw new Exception("Invalid instrument type in description file");
                        }
                    }
                    else
                    { 
                        // Used only when the instrument type is blank. A flag counts as attached
                        // unless its value is exactly "false", ignoring case. Ozone only gives
                        // OZONESONDE, hygrometer only gives HYGROMETER, both give the combined
                        // type, and neither gives RADIOSONDE.
                        string hygroStr = dLoader.Data.DescriptionDict.ValueOf(HygrometerDescriptionNames.HygrometerAttachedStrings, false);
                        bool hygroBool = true;
                        if (hygroStr.ToLower() == "false") hygroBool = false;
                        string ozStr = dLoader.Data.DescriptionDict.ValueOf(OzonesondeDescriptionNames.OzonesondeAttachedStrings, false);
                        bool ozBool = true;
                        if (ozStr.ToLower() == "false") ozBool = false;
                        if (ozBool && !hygroBool) sType = ControllerFactory.SoundingType.OZONESONDE;
                        else if (hygroBool && !ozBool) sType = ControllerFactory.SoundingType.HYGROMETER;
                        else if (ozBool & hygroBool) sType = ControllerFactory.SoundingType.OZONESONDE_AND_HYGROMETER;
                        else sType = ControllerFactory.SoundingType.RADIOSONDE;
                        //Little coldbox control file, looks for input raw filename
                        if (fn.Contains("hygro_control_output")&& fn.EndsWith(".csv"))
                        {
                            // The filename overrides the flag result: a name containing
                            // "hygro_control_output" and ending in .csv is treated as a lab
                            // instrument.
                            sType = ControllerFactory.SoundingType.HYGROMETER_LAB_INSTRUMENT;
                        }
                        // A name containing "aquavit" and ending in .nas is treated the same way.
                        // Both lab checks run only in the blank-instrument-type branch.
                        if (fn.Contains("aquavit") && fn.EndsWith(".nas"))
                        {
                            sType = ControllerFactory.SoundingType.HYGROMETER_LAB_INSTRUMENT;
                        }
                    }
                
            }
            else sType = ControllerFactory.SoundingType.UNKNOWN;
            //
            // Step 3, sanity checks
            //

            string lfn = filename.ToLower();
            // Extension checks run last and replace whatever the description gave, so a .nc file
            // is always RS92.
            if (lfn.EndsWith(".nc"))
            {
                sType = ControllerFactory.SoundingType.RS92;
            }
            else if ((lfn.EndsWith(".lev")) || (lfn.EndsWith(".lev2")) || (lfn.EndsWith(".l100")))
            {
                sType = ControllerFactory.SoundingType.LEV_L100;
            }

            bool bh = false;
            // A COBALD red backscatter column in the data header adds a COBALDController to the
            // radiosonde-based groups. The RS92, lab and LEV/L100 paths ignore it.
            int bi = dLoader.Data.HeaderDict.IndexOf(CobaldHeaderNames.CobaldRedBackscatterStrings, false);
            if (bi >= 0) bh = true;

			// Reached when there was no description dictionary and the extension is not .nc, .lev,
			// .lev2 or .l100.
			if (sType ==  ControllerFactory.SoundingType.UNKNOWN) throw new Exception("Invalid file format for " + filename + " in controller factory sanity check");
            //
            // Final step: create the controllers
            //
            if (sType == ControllerFactory.SoundingType.RADIOSONDE)
            {
                ErrorStatusHandler.ReportStatusMessage("Loading radiosonde file " + new FileInfo(filename).Name);
                // The radiosonde controller is built first because every other sonde controller is
                // constructed from its RadiosondeData.
                RadiosondeController rs = new RadiosondeController(dLoader.Data,dLoader.PressureSourceType,dLoader.AltitudeSourceType,displayGUI, setProgress);
                // PrimaryControllerIndex is not set here, so the MultiController keeps its own
                // default.
                MultiController mcont = new MultiController(dLoader.Data,displayGUI, setProgress);
                mcont.AddController(rs);
                if (bh)
                {
                    COBALDController co = new COBALDController(dLoader.Data, rs.RadiosondeData, displayGUI, setProgress);
                    mcont.AddController(co);
                }
                mcont.InitialCalculations();
                return mcont;
            }
            if (sType == ControllerFactory.SoundingType.OZONESONDE)
            {
                ErrorStatusHandler.ReportStatusMessage("Loading ozonesonde file " + new FileInfo(filename).Name);
                RadiosondeController rs = new RadiosondeController(dLoader.Data, dLoader.PressureSourceType, dLoader.AltitudeSourceType, displayGUI, setProgress);
                OzonesondeController oz = new OzonesondeController(dLoader.Data, rs.RadiosondeData, displayGUI, setProgress);
                MultiController mcont = new MultiController(dLoader.Data, displayGUI, setProgress);
                mcont.AddController(rs);
                mcont.AddController(oz);
                if (bh)
                {
                    COBALDController co = new COBALDController(dLoader.Data, rs.RadiosondeData, displayGUI, setProgress);
                    mcont.AddController(co);
                }
                // Index 1 is the second controller added, the ozonesonde controller, since the
                // radiosonde sits at index 0.
                mcont.PrimaryControllerIndex = 1;
                mcont.InitialCalculations();
                return mcont;
            }
            if (sType == ControllerFactory.SoundingType.HYGROMETER)
            {
                ErrorStatusHandler.ReportStatusMessage("Loading hygrometer file " + new FileInfo(filename).Name);
                RadiosondeController rs = new RadiosondeController(dLoader.Data, dLoader.PressureSourceType, dLoader.AltitudeSourceType, displayGUI, setProgress);
                // Receives the factory's single calibration object, so every hygrometer controller
                // this factory instance creates shares it.
                HygrometerController hyCont = new HygrometerController(dLoader.Data, rs.RadiosondeData, hygroThermistorCalibrations, displayGUI, setProgress);
                MultiController mcont = new MultiController(dLoader.Data, displayGUI, setProgress);
                mcont.AddController(rs);
                mcont.AddController(hyCont);
                if (bh)
                {
                    COBALDController co = new COBALDController(dLoader.Data, rs.RadiosondeData, displayGUI, setProgress);
                    mcont.AddController(co);
                }
                mcont.PrimaryControllerIndex = 1;
                mcont.InitialCalculations();
                return mcont;
            }
            if (sType == ControllerFactory.SoundingType.OZONESONDE_AND_HYGROMETER)
            {
                ErrorStatusHandler.ReportStatusMessage("Loading ozonesonde and hygrometer file " + new FileInfo(filename).Name);
                RadiosondeController rs = new RadiosondeController(dLoader.Data, dLoader.PressureSourceType, dLoader.AltitudeSourceType, displayGUI, setProgress);
                OzonesondeController oz = new OzonesondeController(dLoader.Data, rs.RadiosondeData, displayGUI, setProgress);
                HygrometerController hyCont = new HygrometerController(dLoader.Data, rs.RadiosondeData, hygroThermistorCalibrations, displayGUI, setProgress);
                MultiController mcont = new MultiController(dLoader.Data, displayGUI, setProgress);
                mcont.AddController(rs);
                mcont.AddController(oz);
                mcont.AddController(hyCont);
                if (bh)
                {
                    COBALDController co = new COBALDController(dLoader.Data, rs.RadiosondeData, displayGUI, setProgress);
                    mcont.AddController(co);
                }
                // Index 1 here is still the ozonesonde controller, not the hygrometer, which is
                // added third.
                mcont.PrimaryControllerIndex = 1;
                mcont.InitialCalculations();
                return mcont;
            }
            if (sType == ControllerFactory.SoundingType.RS92)
            {
                ErrorStatusHandler.ReportStatusMessage("Loading RS92 radiosonde file " + new FileInfo(filename).Name);
                // RS92 files get a single standalone controller built from the loaded data alone,
                // with no MultiController.
                RS92Controller rs = new RS92Controller(dLoader.Data,displayGUI,setProgress);
                rs.InitialCalculations();
                return rs;
            }
            if (sType == ControllerFactory.SoundingType.HYGROMETER_LAB_INSTRUMENT)
            {
                // Unlike the other branches, this one reports no status message and passes no
                // progress delegate.
                HygrometerLabInstrumentController hlig = new HygrometerLabInstrumentController(dLoader.Data,displayGUI);
                hlig.InitialCalculations();
                return hlig;
            }
            if (sType == ControllerFactory.SoundingType.LEV_L100)
            {
                ErrorStatusHandler.ReportStatusMessage("Loading LEV/L100 file " + new FileInfo(filename).Name);
                LEVL100Controller lc = new LEVL100Controller(dLoader.Data,displayGUI,setProgress);
                lc.InitialCalculations();
                return lc;
            }

            // Each SoundingType member other than UNKNOWN has a branch above, and UNKNOWN has
            // already thrown.
            return null;
        }

        /// <summary>
        /// Created once per factory instance and reused for each hygrometer controller that
        /// instance builds.
        /// </summary>
        HygrometerCalibration.ThermistorCalibrations hygroThermistorCalibrations = new HygrometerCalibration.ThermistorCalibrations();

		/// <summary>
		/// UNKNOWN is 0, so it is also the enum's default value. It is the only value that makes
		/// CreateController throw after loading.
		/// </summary>
		private enum SoundingType
		{
			UNKNOWN = 0,
			RADIOSONDE,
			OZONESONDE,
			HYGROMETER,
			OZONESONDE_AND_HYGROMETER,
            RS92,
		    HYGROMETER_LAB_INSTRUMENT,
            LEV_L100
		}
	}
}
