/*
 * Pairs a stored object with float X and Y coordinates.
 */
namespace PrireLio
{
    public struct TwoDimensionalPoint<K>
    {
        public K StoredObject;
        public float X;
        public float Y;

        public TwoDimensionalPoint(float x, float y, K obj)
        {
            this.X = x;
            this.Y = y;
            this.StoredObject = obj;
        }
    }
}
