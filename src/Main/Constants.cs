/*
 * Compile-time float sizes: a 3200 by 2016 map and a 960 by 960 area.
 */
namespace Main
{
    public class Constants
    {
        public const float MAP_WIDTH = 3200;
        public const float MAP_HEIGHT = 2016;
        public const float AREA_WIDTH = 960;
        public const float AREA_HEIGHT = 960;
    }
}
