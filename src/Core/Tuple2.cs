namespace Core
{
    public class Tuple2 : System.ICloneable
    {
        public int x;
        public int y;

        public Tuple2()
        {
        }

        public Tuple2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public object Clone()
        {
            return new Tuple2(x, y);
        }
    }
}
