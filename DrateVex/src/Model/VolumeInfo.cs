/*
 * Plain data holder pairing an order number with its volume and weight, all kept as strings.
 */
namespace DrateVex.Model
{
    public class VolumeInfo
    {
        public string OrderNo { get; set; }
        public string Volume { get; set; }
        public string Weight { get; set; }
    }
}
