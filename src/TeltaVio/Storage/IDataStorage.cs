namespace TeltaVio.Storage
{
    public interface IDataStorage
    {
        int GetInt(string key, int defaultValue = 0);
        void SetInt(string key, int value);

        double GetDouble(string key, double defaultValue = 0.0);
        void SetDouble(string key, double value);

        bool GetBool(string key, bool defaultValue = false);
        void SetBool(string key, bool value);

        void Save();
    }
}
