// Stand-in for the host application's network model (see README.md).
namespace NetworkModel
{
    /// <summary>
    /// Side bits of a unit; Even is both sides (Left | Right).
    /// </summary>
    public enum Sides : byte
    {
        Invalid = 0,
        Left = 1,
        Right = 2,
        Even = 3
    }
}
