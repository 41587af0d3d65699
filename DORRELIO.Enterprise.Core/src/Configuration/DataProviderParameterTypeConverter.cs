/*
 * A TypeConverter that lets design-time code serialization describe a DataProviderParameterType
 * as an InstanceDescriptor built from its constructor that takes every field; every other
 * conversion is left to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace DORRELIO.Enterprise.Core.Configuration
{
	public class DataProviderParameterTypeConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Advertising InstanceDescriptor support is what makes code serializers call the
			// ConvertTo below.
			if (destinationType == typeof(InstanceDescriptor))
			{
				return true;
			}

			return base.CanConvertTo (context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
			{
				Type runtimeType = value.GetType();
				// The struct has no parameterless constructor to look up, and its fields are not
				// properties that the serializer would write after one, so the constructor that
				// takes every field is used.
				ConstructorInfo allFields = runtimeType.GetConstructor(new Type[] { typeof(DataProviderParameterDataType), typeof(string), typeof(string), typeof(string[]), typeof(string[]), typeof(string) });
				DataProviderParameterType parameter = (DataProviderParameterType)value;
				// All the values are passed, and isComplete is true, so the value is recreated by
				// that constructor alone.
				return new InstanceDescriptor(allFields, new object[] { parameter.DataType, parameter.PublicName, parameter.ParameterName, parameter.ParameterValues, parameter.ParameterOptions, parameter.ValidFileTypes }, true);
			}

			return base.ConvertTo (context, culture, value, destinationType);
		}
	}
}
