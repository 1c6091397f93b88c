/*
 * One counter seen through its name and its current unsigned value.
 */
namespace Nordevia.RGBCounts
{
    public interface ICounter
    {
        string Name { get; }
        uint Value { get; }
    }
}
