/// <summary>
/// The planes the collection offers, read from Game/Planes.txt. Each Key is also the name of the
/// plane's prefab under LevelObjects.
/// </summary>
public class Planes
{
    public class PlaneInfo
    {
        public string Key;
        /// <summary>
        /// A localisation key.
        /// </summary>
        public string Name;
        /// <summary>
        /// 0 for a plane that is free from the start.
        /// </summary>
        public int Price;
        /// <summary>
        /// The collection's preview is larger the smaller the size.
        /// </summary>
        public int Size;
        public bool devOnly;
    }

    public PlaneInfo[] List;

    public static Planes Load()
    {
        Planes ret = ResourceManager.DeserializeFromTextFile<Planes>("Game/Planes.txt");

        return ret;
    }
}
