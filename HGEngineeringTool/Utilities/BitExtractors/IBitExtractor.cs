/*
 * Contract over a byte array Data, with typed GetValue<T> reads and untyped SetValue writes.
 */
namespace HGEngineeringTool.Utilities.BitExtractors
{
    public interface IBitExtractor
    {
        byte[] Data { get; set; }

        T GetValue<T>();
        void SetValue(object value);
    }
}
