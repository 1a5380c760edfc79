namespace FIRMWARE.netC.RAM {
    // Managed object handed to native code through a SetupProfHandle slot.
    public class SetupProf {
    }
}
