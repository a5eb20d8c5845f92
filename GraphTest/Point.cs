/*
 * Holds a coordinate pair in world units of type double, alongside integer local fields. The
 * constructor with values stores the world pair and then passes it to TranslatePoint.
 */
namespace GraphTest
{
    public class Point
    {
        private int xLocal;
        private int yLocal;
        private double xWorld;
        private double yWorld;

        public Point()
        {

        }
        public Point(double xWorld, double yWorld)
        {
            this.xWorld = xWorld;
            this.yWorld = yWorld;
            TranslatePoint(xWorld, yWorld);
        }

        private void TranslatePoint(double x, double y)
        {

        }

    }
}
