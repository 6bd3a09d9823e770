using System.Linq;
using ZedGraph;

namespace SkySonde_Processor.DataModels
{
    /// <summary>
    /// This is a generic plottable marker. For each new plottable object, new derived classes from this may be implemented.
    /// These derived classes represent an actual plottable object and not just a pre-allocation.
    /// </summary>
    public abstract class PlottableMarker
    {
        /// <summary>
        /// Update writes X and Y into this object. It must be set before Update runs, either by a
        /// derived constructor or by InitializeFromLocation.
        /// </summary>
        protected ZedGraph.Location location;                       //!< Left, top, width, height location of the symbol/text for ZedGraph

        /// <summary>
        /// Replace the corresponding members in the location object, and in the children classes, whatever else is need to update the symbol or text
        /// </summary>
        public abstract void Update();
        
        /// <summary>
        /// Gets the location
        /// </summary>
        public ZedGraph.Location MarkerLocation { get { return location; } }

        /// <summary>
        /// Initialize the location.
        /// </summary>
        /// <param name="location">Non-null pre-initialized location</param>
        public void InitializeFromLocation(ZedGraph.Location location)
        {
            this.location = location;
        }

        protected PlottableMarker()
        {
        }
    }
}
