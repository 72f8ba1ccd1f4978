/*
 * What ends a recipe step.
 */
namespace Torrozo.Platform
{
    public enum EndByCondition
    {
        Time,
        MFC,
        ElectrodeTemperature,
    }
}
