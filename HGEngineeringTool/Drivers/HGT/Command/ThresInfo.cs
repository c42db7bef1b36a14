/*
 * Byte-sized codes: Low through CalcC take 0 to 4, and Unknown is pinned to 9.
 */
namespace HGEngineeringTool.Drivers.HGT.Command
{
    public enum ThresInfo : byte
    {
        Low,
        Go,
        High,
        Non,
        CalcC,
        Unknown = 9
    }
}
