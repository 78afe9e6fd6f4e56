/// <summary>
/// Holds the medal list, which is read from and written to Game/Medals.txt through ResourceManager
/// text serialization; Load and Save share that path.
/// </summary>
public class Medals
{
    public class MedalInfo
    {
        public string Name;
        public string Description;
        public string TextureName;
        public bool Buy;
        public string Key;
    }

    public MedalInfo[] List;
    public bool Save()
    {
        return ResourceManager.SerializeToTextFile("Game/Medals.txt", this);
    }
    
    public static Medals Load()
    {
        Medals ret = ResourceManager.DeserializeFromTextFile<Medals>("Game/Medals.txt");
        
        return ret;
    }
}
