/// <summary>
/// The bombs the collection sells, read from Game/Sausages.txt.
/// </summary>
public class Sausages
{
    public class SausageInfo
    {
        /// <summary>
        /// A localisation key.
        /// </summary>
        public string Name;
        public int Price;
    }

    public SausageInfo[] List;

    public static Sausages Load()
    {
        Sausages ret = ResourceManager.DeserializeFromTextFile<Sausages>("Game/Sausages.txt");

        return ret;
    }
}
