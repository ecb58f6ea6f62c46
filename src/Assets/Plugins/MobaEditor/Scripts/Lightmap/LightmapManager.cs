/*
 * Holds one shared reference to the current LightmapDataController. The instance is created on the
 * first read of Instance, and the private constructor prevents other instances. Clear only drops
 * the reference and leaves loaded lightmaps in place.
 */
namespace Assets.Plugins.MobaEditor.Scripts.Lightmap
{
    public class LightmapManager
    {
        private static LightmapManager sInstance;

        public LightmapDataController CurrentController;

        private LightmapManager() { }

        public static LightmapManager Instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = new LightmapManager();
                }
                return sInstance;
            }
        }

        public void Clear()
        {
            CurrentController = null;
        }
    }
}
