/*
 * What a magazine slot holds: Invalid for an empty slot, Normal for a product.
 */
namespace Torrozo.Core.Equipment.MagazineDefine
{
    public enum SubstrateType
    {
        Invalid,
        Normal,
    }
}
