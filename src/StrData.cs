namespace FIRMWARE.netC.RAM {
    // Managed object handed to native code through a _s_Star_b handle slot.
    public class StrData {
    }
}
