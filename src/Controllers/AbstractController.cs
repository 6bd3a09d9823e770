/*
 * Base for instrument controllers. It keeps the data set and display interface, registers each new
 * controller with the shared message handler, and leaves calculations, information text, menu
 * setup and the default plot to subclasses. MakePlot binds a series to the stored data set before
 * drawing, and ProcessMessage answers false until a subclass overrides it.
 */
using System.Windows.Forms;

using AllenLib;
using SkySonde_Processor.Messaging;
using Message = SkySonde_Processor.Messaging.Message;
using SkySonde_Processor.DataModels;

namespace SkySonde_Processor.Controllers
{
    public abstract class AbstractController : IMessageProcessor
    {

        protected DataSet baseDataSet = null;
        protected IDisplayGUI displayGUI = null;
        public delegate void SetProgressDelegate(int value);
        public delegate DialogResult ShowDialogDelegate(string text);
        public UpdateAllGUIInfoDelegate UpdateAllGUIInfo { get; set; }
        public delegate void UpdateAllGUIInfoDelegate();
        /// <summary>
        /// Registration runs in this base constructor, so it happens before the body of any
        /// subclass constructor assigns that subclass's own fields.
        /// </summary>
        public AbstractController(DataSet dataSet, IDisplayGUI displayGUI) {
            baseDataSet = dataSet;
            this.displayGUI = displayGUI;
            // The delegate binds to the abstract method, so invoking it runs the subclass
            // override.
            UpdateAllGUIInfo = new UpdateAllGUIInfoDelegate(UpdateGUIInformationDisplays);
            MessageHandler.Instance.RegisterMessageProcessor(this);
        }
        public abstract void InitialCalculations();
        public void ClearGUIInformationDisplays() {
            displayGUI.ClearMainInformationText();
        }
        public abstract void UpdateGUIInformationDisplays();
        public abstract void SetupGUI();
        public virtual void MakePlot(DataModels.PlottableData.SeriesSettings seriesSettings) {
            PlotControl theGraphZone = displayGUI.GetPlotControl();
            // The series is pointed at baseDataSet, whatever data set the caller put in the
            // settings.
            seriesSettings.DataSet = baseDataSet;
            theGraphZone.AddPlottableData(new DataModels.PlottableData(seriesSettings));
            theGraphZone.AxisChangeAndRefresh();
        }
        public virtual bool ProcessMessage(Message message) {
            return false;
        }

        public bool OutputWaterVaporData {
            get { return Properties.Settings.Default.outputWaterVaporData; }
            set { Properties.Settings.Default.outputWaterVaporData = value; }
        }



        /// <summary>
        /// Returns the data set only for the exact phrase compared below; any other input,
        /// including null, gives null.
        /// </summary>
        public DataSet GetDataSetForUnitTesting(string sillyPassword) {
            if(sillyPassword == "Yes this is a unit test and I need the dataset") return baseDataSet;
            else return null;
        }
        // Show plots
        public abstract void ShowDefaultPlot();

    }
}
