namespace MetashieldConfiguration
{
    /// <summary>
    /// Properties shared by every client edition.
    /// </summary>
    public class CommonPropertiesConfiguration
    {
        /// <summary>
        /// Each section starts as a new object, so it is null only if it is set to null.
        /// </summary>
        public EngineConnectionConfig EngineConnection { get; set; } = new EngineConnectionConfig();
        public MachineConfig Machine { get; set; } = new MachineConfig();
        public InstanceStateConfig Instance { get; set; } = new InstanceStateConfig();
    }

    public class MachineConfig
    {
        public string HardwareId { get; set; }
    }

    public class InstanceStateConfig
    {
        public bool isRegisterd { get; set; }
    }
}
