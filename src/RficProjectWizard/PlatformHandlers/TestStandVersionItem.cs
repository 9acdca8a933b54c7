namespace PlatformHandlers
{
    /// <summary>
    /// An installed TestStand version. A new item with no TsVersion is the "no TestStand" choice.
    /// </summary>
    public class TestStandVersionItem
    {
        public string TsVersion { get; set; }
        public bool IsActive { get; set; }
    }
}
