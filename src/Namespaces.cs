// Namespaces named by Module's using lines that hold no class yet.
namespace FIRMWARE.Properties { }
namespace FIRMWARE.netC.window { }
namespace FIRMWARE.netC.RAM.TEMP { }
namespace FIRMWARE.netC.RAM.TRANS { }
