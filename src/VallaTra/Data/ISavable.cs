namespace VallaTra.Data
{
    public interface ISavable
    {
        void Load();
        void LoadDefault();
        void Save();
    }
}
