/*
 * A TypeConverter that lets design-time code serialization describe a value as an
 * InstanceDescriptor built from its parameterless constructor; every other conversion is left to
 * the base TypeConverter.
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
				// Looks up the runtime type's public parameterless constructor; a type without one
				// gives null here.
				ConstructorInfo nullArgs = runtimeType.GetConstructor(Type.EmptyTypes);
				// No arguments are passed, and isComplete is false, so the serializer recreates
				// the object with that constructor and then writes its properties as separate
				// statements.
				return new InstanceDescriptor(nullArgs, null, false);
			}

			return base.ConvertTo (context, culture, value, destinationType);
		}
	}
}
