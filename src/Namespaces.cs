// Namespaces that the project's files import and that hold nothing the build needs.
namespace SkySonde_Processor.Classes { }
namespace SkySonde_Processor.Radiosonde { }
namespace SkySonde_Processor.Viewers { }
