/*
 * Describes one configurable setting of a data provider, and the contracts for reading the initial
 * and current settings and for applying a changed set.
 */
using System;

namespace DORRELIO.Enterprise.Core.Configuration {
  public enum DataProviderParameterDataType {
    Text,
    FilePath,
    FolderPath,
    Password,
    Boolean,
    DateTime,
    SingleSelect,
    MultiSelect,
    Hidden
  }

  /// <summary>
  /// A value type with public fields, so an assignment copies it. The two string arrays are still
  /// shared by reference between the copies.
  /// </summary>
  [Serializable()]
  [System.ComponentModel.TypeConverter(typeof(DataProviderParameterTypeConverter))]
  public struct DataProviderParameterType {
    /// <summary>
    /// Determines how the data is displayed within the application's user interface.
    /// </summary>
    public DataProviderParameterDataType DataType;
    public string PublicName;
    public string ParameterName;
    public string[] ParameterValues;
    public string[] ParameterOptions;
    public string ValidFileTypes;

    /// <summary>
    /// Sets every field, so that DataProviderParameterTypeConverter can describe a value by this
    /// constructor and design-time code can recreate it.
    /// </summary>
    public DataProviderParameterType(DataProviderParameterDataType dataType, string publicName, string parameterName, string[] parameterValues, string[] parameterOptions, string validFileTypes) {
      DataType = dataType;
      PublicName = publicName;
      ParameterName = parameterName;
      ParameterValues = parameterValues;
      ParameterOptions = parameterOptions;
      ValidFileTypes = validFileTypes;
    }
  }

  public interface IConfigurable {
    DataProviderParameterTypeCollection GetCurrentConfiguration();
    DataProviderParameterTypeCollection GetInitialConfiguration();
    void SetCurrentConfiguration(DataProviderParameterTypeCollection parameters);
  }

  public interface IConfigurationComponent {
    DataProviderParameterTypeCollection AvailableParameters { get; set; }
    bool ApplyChanges { get; }
    string ComponentTitle { set; }
  }
}
