namespace FIRMWARE.netC.RAM {
    // Managed object handed to native code through a StrDataHandle slot.
    public class StrData {
    }
}
