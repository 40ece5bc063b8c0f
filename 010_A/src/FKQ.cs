/*
 * Copies values between objects of one reflected type and rows of a DataTable, matching public
 * instance fields and properties to columns by name. The constructor builds columnMap once from
 * the table's existing columns, and every later read or write goes through that map, so members
 * without a matching column are left alone. Reading creates one object per row, sets each non-null
 * cell through ConvertValue, then calls the object's IDeserializationCallback if it has one.
 * Writing appends rows to the same held table, either one row per list item or a single row whose
 * DataRowState comes from an RKQ value.
 */
#pragma warning disable 1591

namespace A
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Diagnostics;
	using System.Reflection;
	using System.Text;
	using System.Xml.Serialization;
	using System.Runtime.Serialization;
	using System.Runtime.CompilerServices;

	public sealed class FKQ
	{
		private readonly DataTable table;
		private readonly Type targetType;
		private readonly FieldInfo[] memberFields;
		private readonly PropertyInfo[] memberProperties;
		/// <summary>
		/// Filled only in the constructor, with one entry per member whose column exists. A field
		/// and a property whose names resolve to the same column both map to it.
		/// </summary>
		private readonly Dictionary<MemberInfo, DataColumn> columnMap = new Dictionary<MemberInfo, DataColumn>();

		public FKQ(Type type, DataTable dataTable)
		{
			this.table = dataTable;
			this.targetType = type;
			FieldInfo[] fieldInfo = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
			PropertyInfo[] properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
			// Fields are mapped before properties.
			this.MapColumns(dataTable, fieldInfo);
			this.MapColumns(dataTable, properties);
		}

		public List<T> I<T>()
		{
			// targetType needs a public parameterless constructor, and its instances must cast to
			// T, or each row's cast throws.
			ConstructorInfo constructor = this.targetType.GetConstructor(Type.EmptyTypes);
			// Presized because exactly one object is produced per row, in row order.
			List<T> list = new List<T>(this.table.Rows.Count);
			IEnumerator enumerator = this.table.Rows.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					object current = enumerator.Current;
					DataRow dataRow = (DataRow)current;
					T t = (T)constructor.Invoke(null);
					this.FillObject(dataRow, t);
					list.Add(t);
				}
			}
			finally
			{
				// Disposes the enumerator only if it implements IDisposable, as foreach does over
				// a non-generic collection.
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			return list;
		}

		public object I(DataRow dataRow)
		{
			// Activator needs the same public parameterless constructor as the generic overload.
			object obj = this.CreateInstance(this.targetType);
			this.FillObject(dataRow, obj);
			return obj;
		}

		private object CreateInstance(Type type)
		{
			return Activator.CreateInstance(type);
		}

		private void FillObject(DataRow row, object target)
		{
			using (Dictionary<MemberInfo, DataColumn>.Enumerator enumerator = this.columnMap.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<MemberInfo, DataColumn> keyValuePair = enumerator.Current;
					object value = row[keyValuePair.Value];
					// A null or DBNull cell is skipped, so that member keeps whatever the
					// constructor set.
					if (value != null && !(value is DBNull))
					{
						this.SetMemberValue(keyValuePair.Key, target, value);
					}
				}
			}
			// Runs after all members are set and passes the source row as the sender, so the
			// object can finish its setup from complete values.
			IDeserializationCallback deserializationCallback = target as IDeserializationCallback;
			if (deserializationCallback != null)
			{
				deserializationCallback.OnDeserialization(row);
			}
		}

		private void SetMemberValue(MemberInfo memberInfo, object sourceObject, object sourceData)
		{
			FieldInfo fieldInfo = memberInfo as FieldInfo;
			if (fieldInfo != null)
			{
				// Conversion or assignment failures are traced and swallowed. That member stays
				// unset and the remaining columns still fill.
				try
				{
					fieldInfo.SetValue(sourceObject, this.ConvertValue(memberInfo, fieldInfo.FieldType, sourceObject, sourceData));
					return;
				}
				catch (Exception ex)
				{
					// The message is the UKQ.I(961) format filled with the object's type name and
					// the member name, followed by the exception text.
					Trace.WriteLine(string.Format(UKQ.I(961), sourceObject.GetType().FullName, memberInfo.Name) + ex.Message);
					return;
				}
			}
			PropertyInfo propertyInfo = memberInfo as PropertyInfo;
			if (propertyInfo != null)
			{
				try
				{
					propertyInfo.SetValue(sourceObject, this.ConvertValue(memberInfo, propertyInfo.PropertyType, sourceObject, sourceData), null);
				}
				catch (Exception ex2)
				{
					Trace.WriteLine(string.Format(UKQ.I(961), sourceObject.GetType().FullName, memberInfo.Name) + ex2.Message);
				}
			}
		}

		/// <summary>
		/// Checks run in order and the first match returns, so a string cell for a byte[] member is
		/// Base64-decoded before the IConvertible branch could try it.
		/// </summary>
		private object ConvertValue(MemberInfo memberInfo, Type memberType, object sourceObject, object sourceData)
		{
			// Members typed object receive the cell value unchanged.
			if (memberType == typeof(object))
			{
				return sourceData;
			}
			if (sourceData is string)
			{
				if (memberType.IsArray)
				{
					if (memberType == typeof(byte[]))
					{
						// Other array types fall through to the later checks.
						sourceData = Convert.FromBase64String((string)sourceData);
						return sourceData;
					}
				}
			}
			if (memberType.IsEnum)
			{
				if (sourceData is string)
				{
					// Names match case-insensitively, so "red" gives the member named Red. Numeric
					// cells use Enum.ToObject, so 2 gives the member whose value is 2.
					sourceData = Enum.Parse(memberType, (string)sourceData, true);
					return sourceData;
				}
				sourceData = Enum.ToObject(memberType, sourceData);
				return sourceData;
			}
			else
			{
				// Generic member types such as Nullable<int> receive the raw cell value, which
				// must already be assignable.
				if (memberType.IsGenericType)
				{
					return sourceData;
				}
				// A long 5 becomes int 5 and a string "12" becomes int 12. An unparsable string
				// throws into SetMemberValue's catch.
				if (sourceData is IConvertible)
				{
					sourceData = Convert.ChangeType(sourceData, memberType);
					return sourceData;
				}
				// Reached only for cells that are not IConvertible. A byte[] cell is decoded as
				// UTF-8 for a string member, the reverse of FillRow's encoding.
				if (memberType == typeof(string))
				{
					if (sourceData is byte[])
					{
						sourceData = Encoding.UTF8.GetString((byte[])sourceData);
					}
				}
				return sourceData;
			}
		}

		/// <summary>
		/// Appends to the table held since construction and returns it, so repeated calls
		/// accumulate rows. Each new row is in the Added state.
		/// </summary>
		public DataTable I<T>(IList<T> list)
		{
			foreach (T t in list)
			{
				DataRow dataRow = this.table.NewRow();
				this.FillRow(this.targetType, this.memberFields, this.memberProperties, t, dataRow);
				this.table.Rows.Add(dataRow);
			}
			return this.table;
		}

		/// <summary>
		/// Always adds exactly one row, then sets its contents and state by position. RKQ.I and
		/// unlisted values leave the row empty and Added.
		/// </summary>
		public DataTable I(object original, object current, RKQ position)
		{
			DataRow dataRow = this.table.NewRow();
			this.table.Rows.Add(dataRow);
			switch (position)
			{
			case RKQ.I:
				break;
			case RKQ.LL:
				// The row holds current and stays Added.
				this.FillRow(this.targetType, this.memberFields, this.memberProperties, current, dataRow);
				break;
			case RKQ.WL:
				// Filled with current before Delete is applied to this just-added row.
				this.FillRow(this.targetType, this.memberFields, this.memberProperties, current, dataRow);
				dataRow.Delete();
				break;
			case RKQ.QL:
				// AcceptChanges makes original the row's Original version and sets it Unchanged.
				// The edit then writes current over it, so after EndEdit the row is Modified and
				// holds both versions.
				this.FillRow(this.targetType, this.memberFields, this.memberProperties, original, dataRow);
				dataRow.AcceptChanges();
				dataRow.BeginEdit();
				this.FillRow(this.targetType, this.memberFields, this.memberProperties, current, dataRow);
				dataRow.EndEdit();
				break;
			default:
				break;
			}
			return this.table;
		}

		private void FillRow(Type type, FieldInfo[] fieldInfos, PropertyInfo[] propertyInfos, object source, DataRow dataRow)
		{
			using (Dictionary<MemberInfo, DataColumn>.Enumerator enumerator = this.columnMap.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<MemberInfo, DataColumn> keyValuePair = enumerator.Current;
					FieldInfo fieldInfo = keyValuePair.Key as FieldInfo;
					if (fieldInfo != null)
					{
						// A string field bound to a byte[] column is stored as UTF-8 bytes. A null
						// string leaves the column at its new-row default.
						if (keyValuePair.Value.DataType == typeof(byte[]))
						{
							if (fieldInfo.FieldType == typeof(string))
							{
								string text = (string)fieldInfo.GetValue(source);
								if (text != null)
								{
									dataRow[keyValuePair.Value] = Encoding.UTF8.GetBytes(text);
								}
								continue;
							}
						}
						dataRow[keyValuePair.Value] = fieldInfo.GetValue(source);
					}
					else
					{
						PropertyInfo propertyInfo = keyValuePair.Key as PropertyInfo;
						if (propertyInfo != null)
						{
							// Property values are written as read, with no conversion.
							dataRow[keyValuePair.Value] = propertyInfo.GetValue(source, null);
						}
					}
				}
			}
		}

		private void MapColumn(DataTable dataTable, MemberInfo memberInfo)
		{
			// Members marked NonSerialized are never mapped.
			NonSerializedAttribute nonSerializedAttribute = (NonSerializedAttribute)Attribute.GetCustomAttribute(memberInfo, typeof(NonSerializedAttribute), true);
			if (nonSerializedAttribute == null)
			{
				XmlAttributeAttribute xmlAttributeAttribute = (XmlAttributeAttribute)Attribute.GetCustomAttribute(memberInfo, typeof(XmlAttributeAttribute), true);
				string text;
				// A non-empty XmlAttribute name replaces the member name, so a property Id with
				// [XmlAttribute("id")] binds to column "id".
				if (xmlAttributeAttribute != null && !string.IsNullOrEmpty(xmlAttributeAttribute.AttributeName))
				{
					text = xmlAttributeAttribute.AttributeName;
				}
				else
				{
					text = memberInfo.Name;
				}
				DataColumn dataColumn = dataTable.Columns[text];
				// If no column has that name, the member is skipped rather than added.
				if (dataColumn != null)
				{
					this.columnMap.Add(memberInfo, dataColumn);
				}
			}
		}

		/// <summary>
		/// Like MapColumn, but adds a column of the member's type when none exists, so the member
		/// is mapped either way.
		/// </summary>
		private void MapOrAddColumn(DataTable dataTable, MemberInfo memberInfo, Type memberType)
		{
			NonSerializedAttribute nonSerializedAttribute = (NonSerializedAttribute)Attribute.GetCustomAttribute(memberInfo, typeof(NonSerializedAttribute), true);
			if (nonSerializedAttribute == null)
			{
				XmlAttributeAttribute xmlAttributeAttribute = (XmlAttributeAttribute)Attribute.GetCustomAttribute(memberInfo, typeof(XmlAttributeAttribute), true);
				string text;
				if (xmlAttributeAttribute != null)
				{
					text = xmlAttributeAttribute.AttributeName;
				}
				else
				{
					text = memberInfo.Name;
				}
				DataColumn dataColumn = dataTable.Columns[text];
				if (dataColumn == null)
				{
					dataColumn = dataTable.Columns.Add(text, memberType);
				}
				this.columnMap.Add(memberInfo, dataColumn);
			}
		}

		private void MapColumns(DataTable dataTable, FieldInfo[] fieldInfos)
		{
			foreach (FieldInfo fieldInfo in fieldInfos)
			{
				this.MapColumn(dataTable, fieldInfo);
			}
		}

		private void MapColumns(DataTable dataTable, PropertyInfo[] propertyInfos)
		{
			foreach (PropertyInfo propertyInfo in propertyInfos)
			{
				this.MapColumn(dataTable, propertyInfo);
			}
		}

		/// <summary>
		/// Both variants pass each member's declared type as the type for any column that has to be
		/// added.
		/// </summary>
		private void MapOrAddColumns(DataTable dataTable, FieldInfo[] fieldInfos)
		{
			foreach (FieldInfo fieldInfo in fieldInfos)
			{
				this.MapOrAddColumn(dataTable, fieldInfo, fieldInfo.FieldType);
			}
		}

		private void MapOrAddColumns(DataTable dataTable, PropertyInfo[] propertyInfos)
		{
			foreach (PropertyInfo propertyInfo in propertyInfos)
			{
				this.MapOrAddColumn(dataTable, propertyInfo, propertyInfo.PropertyType);
			}
		}
	}
}

#pragma warning restore 1591
