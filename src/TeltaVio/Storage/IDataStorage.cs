/*
 * Key-value storage of ints, doubles and bools, with an explicit Save; PlayerPrefsStorage
 * implements it.
 */
namespace TeltaVio.Storage
{
    public interface IDataStorage
    {
        int GetInt(string key);
        void SetInt(string key, int value);

        double GetDouble(string key);
        void SetDouble(string key, double value);

        bool GetBool(string key, bool defaultValue = false);
        void SetBool(string key, bool value);

        void Save();
    }
}
