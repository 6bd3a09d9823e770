using SkySonde_Processor.DataModels;

namespace SkySonde_Processor.Controllers
{
    /// <summary>
    ///  Class representing a batch of files of different kinds of instruments.
    /// </summary>
    public abstract class ControllerContainer : AbstractController
    {
        /// <summary>
        ///  constructor
        /// </summary>
        public ControllerContainer(DataSet dataSet, IDisplayGUI displayGUI) : base(dataSet, displayGUI) { }
    }
}
