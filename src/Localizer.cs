/*
 * Localizer loads key-value strings for one locale from a JSON TextAsset under Resources/Strings
 * and serves lookups through a shared instance created on first access. That first access tries
 * the current locale and, on any failure, switches to English. Localize returns the stored value,
 * or returns the key itself after logging a warning when the key is missing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using TeltaVio.Utilities;

[Serializable]
public class LocalizationData
{
  public LocalizationString[] strings;
}

[Serializable]
public class LocalizationString
{
  public string key;
  public string value;
}

public class Localizer
{
  // singleton
  private static Localizer mShared;

  // private member
  private string mLocale;
  private Dictionary<string, string> mStrings = new Dictionary<string, string>();

  private Localizer()
  {
    try
    {
      // mLocale is still null at this point, so CurrentLocale falls back to the system language
      // name. For example, French loads Strings/French.
      LoadStrings(CurrentLocale);
    }
    catch
    {
      // When locale not found, force it to English
      string locale = "English";
      // Any exception from the first load ends up here, including one from a duplicate key. A
      // failure while loading English is not caught.
      SetLocaleSetting(locale);
      LoadStrings(locale);
    }
  }

  public static Localizer Shared
  {
    get
    {
      if (mShared == null)
      {
        mShared = new Localizer();
      }
      return mShared;
    }
  }

  public string CurrentLocale
  {
    get
    {
      string currentLocale = GetLocaleSetting();
      return (currentLocale != null && currentLocale.Length > 0) ? currentLocale : Application.systemLanguage.ToString();
    }
  }

  public CultureInfo CurrentCultureInfo
  {
    get
    {
      // The locale name is mapped through PRUtils, and a specific culture is built from the name
      // that comes back.
      var ci = PRUtils.GetCultureInfoFromSystemLanguageName(CurrentLocale);
      return CultureInfo.CreateSpecificCulture(ci.Name);
    }
  }

  public static string String(string key)
  {
    return Shared.Localize(key);
  }

  public string Localize(string key)
  {
    if (mStrings.ContainsKey(key))
    {
      return mStrings[key];
    }
    else
    {
      Debug.LogWarningFormat("String with key '{0}' cannot be localized for '{1}' locale.", key, this.CurrentLocale);
      return key;
    }
  }

  // privates

  private string GetLocaleSetting()
  {
    return mLocale;
  }

  private void SetLocaleSetting(string locale)
  {
    mLocale = locale;
  }

  private void LoadStrings(string locale)
  {
    // clear the strings
    mStrings.Clear();

    // load all strings for the given locale
    var textAsset = Resources.Load<TextAsset>("Strings/" + locale);
    if (textAsset == null)
    {
      throw new FileNotFoundException("File not found for locale '" + locale + "'.");
    }

    // create array of localized strings
    var dataAsJson = textAsset.text;
    LocalizationData jsonData = JsonUtility.FromJson<LocalizationData>(dataAsJson);

    // store strings into the map
    foreach (var localization in jsonData.strings)
    {
      // Add throws on a repeated key, so each key may appear only once per file. The locale is
      // recorded only after every string is stored.
      mStrings.Add(localization.key, localization.value);
    }

    // activate the new locale
    SetLocaleSetting(locale);
  }
}
