namespace FIRMWARE.netC.RAM {
    // Managed object handed to native code through a _s_Star_d handle slot.
    public class SetupProf {
    }
}
