/*
 * Maps objects to and from XmlElement trees by reflection over public instance fields and then
 * public properties. It honours the XmlSerializer attributes XmlAttribute, XmlText, XmlIgnore,
 * XmlElement, XmlArray, XmlArrayItem, XmlEnum and XmlRoot, plus DefaultValue. Reading creates
 * instances with Activator, routes each member through SoloDeserialize for arrays or
 * BasicDeserialize for child elements, recurses into nested objects and collections, and converts
 * text in SetValue. Writing reads each member through GetValue, which turns enums into XmlEnum
 * names and byte arrays into base64, and then emits attributes, text or child elements through the
 * ArraySerialize overloads. A second writing path omits members equal to those of a defaults
 * object unless their KeyAttribute (QMX) has Key set.
 */
using KeyAttribute = A.QMX;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
namespace A
{
	/// <summary>
	/// Xml serialization and deserialization.
	/// </summary>
	public sealed class PMX
	{
		/// <summary>
		/// The instance comes from TypeInit, so the type needs a public parameterless constructor
		/// unless it is a value type; the new object is then filled in place and returned.
		/// </summary>
		public object	Deserialize( XmlElement ele, Type type )
		{
			object		ret;
			ret	= this.TypeInit( type );
			this.Deserialize( ele, ret, type );
			return ret;
		}

		/// <summary>
		/// Members are taken from the runtime type of parent, so parent must not be null.
		/// </summary>
		public void		Deserialize( XmlElement ele, object parent )
		{
			Type			type;
			type	= parent.GetType();
			this.Deserialize( ele, parent, type );
		}

		/// <summary>
		/// Deserialize Xml data to an object.
		/// </summary>
		public void		Deserialize( XmlElement ele, object parent, Type type )
		{
			FieldInfo[]		fields;
			PropertyInfo[]	props;
			fields	= type.GetFields( BindingFlags.Instance | BindingFlags.Public );		//Field info that be able to mark as serializable.
			props	= type.GetProperties( BindingFlags.Instance | BindingFlags.Public );	//Propert info that be able to mark as serializable.
			// Fields are filled before properties, so a property setter already sees the field
			// values read from this element.
			this.Deserialize( ele, parent, fields );										//Deserialize field infos.
			this.Deserialize( ele, parent, props );											//Deserialize property infos.

			System.Runtime.Serialization.IDeserializationCallback	async;
			async	= parent as System.Runtime.Serialization.IDeserializationCallback;		//If object implements IDeserializationCallback invoke OnDeserialization method.
			// Runs only after every field and property has been set, and passes the source element
			// as the sender argument.
			if( async != null ) async.OnDeserialization( ele );
		}

		/// <summary>
		/// Returns null for member kinds other than fields and properties, but only those two kinds
		/// are ever passed in.
		/// </summary>
		private Type	GetType( MemberInfo info )
		{
			FieldInfo	finfo;
			PropertyInfo	pinfo;
			finfo	= info as FieldInfo;
			if( finfo != null ) return finfo.FieldType;
			pinfo	= info as PropertyInfo;
			if( pinfo != null ) return pinfo.PropertyType;
			return null;
		}

		/// <summary>
		/// If reading the attributes throws, the exception is traced and an empty array is
		/// returned. The member is then handled as unattributed and read as a child element.
		/// </summary>
		private object[]	GetCustomAttributes( MemberInfo info, bool inherit )
		{
			try
			{
			return info.GetCustomAttributes( inherit );
			}
			catch( Exception ex )
			{
				DebugTrace.WriteLine( ex );
				return new object[0];
			}

		}
		/// <summary>
		/// Deserialize Xml data to fields or properties.
		/// </summary>
		private void		Deserialize( XmlElement ele, object parent, MemberInfo[] infos )
		{
			foreach( MemberInfo info in infos )
			{
				Type		type;
				type	= this.GetType( info );
				if( type.IsArray && type != typeof(byte[]) )	//for serialized object stored as array type member; a byte array is written as base64 text.
				{
					this.SoloDeserialize( ele, parent, info, type );
					continue;
				}

				object[]			atrs;
				//Now start deserialize process.
				atrs	= this.GetCustomAttributes( info, true );
				if( atrs.Length == 0 )	//Normal xml-decendant serialize properties.
				{
					this.BasicDeserialize( ele, parent, info, type );
					continue;
				}
				else	//Serialize as mere Xml element attributes.
				{
					bool	doBasicDeserialize	= true;
					// The first recognised attribute decides the handling and stops the loop. Any
					// other attribute, such as XmlElement, falls through to BasicDeserialize,
					// which reads its element name.
					foreach( Attribute atr in atrs )
					{
						if( atr is XmlAttributeAttribute )
						{
							XmlAttributeAttribute xaa	= atr as XmlAttributeAttribute;
							string		name	= xaa.AttributeName;
							if( string.IsNullOrEmpty( name ) ) name	= info.Name;
							// An enum is named in the attribute as its XmlEnum says, as Serialize writes it.
							if( ele.HasAttribute( name ) )
								this.SetValue( info, parent, type.IsEnum ? this.Deserialize( type, ele.GetAttribute( name ) ) : ele.GetAttribute( name ) );
							// The member counts as handled even when the XML attribute is absent,
							// so it keeps whatever value the constructor gave it.
							doBasicDeserialize	= false;
							break;
						}
						if( atr is XmlTextAttribute )
						{
							// Empty or missing inner text leaves the member unchanged instead of
							// setting an empty string.
							if( !string.IsNullOrEmpty( ele.InnerText ) )
								this.SetValue( info, parent, ele.InnerText );
							doBasicDeserialize	= false;
							break;
						}
						if( atr is XmlIgnoreAttribute )
						{
							doBasicDeserialize	= false;
							break;
						}

					}
					if( doBasicDeserialize )
						this.BasicDeserialize( ele, parent, info, type );
				}
			}
		}
		/// <summary>
		/// Convert an Xml enum name (the member's own name where it has no XmlEnum) into the enum value of the type.
		/// </summary>
		public object	Deserialize( Type type, object parent )
		{
			FieldInfo[]	fields;
			// Matching is case-insensitive. An enum member carrying XmlEnum matches only its
			// XmlEnum name, not its field name. For example, a member Low marked XmlEnum("lo")
			// matches "LO" but not "Low".
			fields	= type.GetFields( BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField );
			foreach( FieldInfo field2 in fields )
			{
				XmlEnumAttribute	xea;
				xea	= Attribute.GetCustomAttribute( field2, typeof(XmlEnumAttribute), true ) as XmlEnumAttribute;
				if( string.Compare( xea != null ? xea.Name : field2.Name, parent.ToString(), true ) == 0 )
					return type.InvokeMember( field2.Name, BindingFlags.GetField, null, parent, null );
			}
			// A name that matches no member is returned unchanged, as the original object.
			return parent;
		}

		/// <summary>
		/// Set value to member be indecated by info.
		/// </summary>
		private void		SetValue( MemberInfo info, object parent, object obj )
		{
			// A string bound for a byte[] member is base64-decoded first. Non-generic targets then
			// go through Convert.ChangeType, so "42" for an int field becomes 42, parsed with the
			// current culture. Generic-typed targets receive obj unconverted, so obj must already
			// fit. Any failure, including a read-only property, is traced with the type and member
			// name, and the member keeps its value.
			FieldInfo			finfo;
			finfo	= info as FieldInfo;
			if( finfo != null )
			{
				try{
					if( obj is string )
					{
						if( finfo.FieldType.IsArray )
						{
							if( finfo.FieldType == typeof(byte[]) )
								obj	= Convert.FromBase64String( obj as string );
						}
					}
					if( !finfo.FieldType.IsGenericType ) obj	= Convert.ChangeType( obj, finfo.FieldType );
					finfo.SetValue( parent, obj );
				}
				catch( Exception ex ) { Trace.WriteLine( string.Format( "Fail to deserialize {0}.{1}", parent.GetType().FullName, info.Name ) + ex.Message ); }
			}
			else
			{
				PropertyInfo	pinfo;
				pinfo	= info as PropertyInfo;
				// Properties follow the same rules as fields; indexer arguments are passed as
				// null.
				if( pinfo != null )
				{
					try{
						if( obj is string )
							if( pinfo.PropertyType.IsArray )
								if( pinfo.PropertyType == typeof(byte[]) )
									obj	= Convert.FromBase64String( obj as string );
						if( !pinfo.PropertyType.IsGenericType ) obj	= Convert.ChangeType( obj, pinfo.PropertyType );
						pinfo.SetValue( parent, obj, null );
					}
					catch( Exception ex ) { Trace.WriteLine( string.Format( "Fail to deserialize {0}.{1}", parent.GetType().FullName, info.Name ) + ex.Message ); }
				}
			}
		}

		private void		SoloDeserialize( XmlElement ele, object parent, MemberInfo info, Type type )
		{
			// The XML name comes from XmlElement, then XmlArray, then the member name.
			string				refname	= string.Empty;
			XmlElementAttribute	att;
			att	= Attribute.GetCustomAttribute( info, typeof(XmlElementAttribute), true ) as XmlElementAttribute;
			if( att != null )
				refname	= att.ElementName;
			else
			{
				XmlArrayAttribute	att2;
				att2	= Attribute.GetCustomAttribute( info, typeof(XmlArrayAttribute), true ) as XmlArrayAttribute;
				if( att2 != null )
					refname	= att2.ElementName;
			}
			
			if( string.IsNullOrEmpty( refname ) )
				refname	= info.Name;
			XmlElement			child;
			// With XmlElement the items sit directly under ele and refname is their tag, e.g.
			// int[] marked XmlElement("V") reads <V>1</V><V>2</V>. Otherwise refname locates a
			// wrapper element and is then cleared, so ArrayDeserialize picks the item tag itself,
			// e.g. <Values><Int32>1</Int32></Values>.
			if( att != null )
				child	= ele;
			else
			{
				child	= this.GetElement( ele, refname );
				refname	= string.Empty;
			}
			// If the wrapper element is missing, the member is left untouched.
			if( child != null )
			{
				object		value	= null;
				value	= this.ArrayDeserialize( child, info, type, refname );

				this.SetValue( info, parent, value );
			}
		}
		
		private void		BasicDeserialize( XmlElement ele, object parent, MemberInfo info, Type type )
		{
			string			name;
			name	= string.Empty;
			object		value;
			XmlElementAttribute	xea	= Attribute.GetCustomAttribute( info, typeof(XmlElementAttribute), true ) as XmlElementAttribute;
			if( xea != null )
				name	= xea.ElementName;
			if( string.IsNullOrEmpty( name ) )
				name	= info.Name;
			// Takes the first child node of any kind whose name matches case-insensitively.
			XmlNode	node	= GetNode( ele, name );
			XmlElement	child	= node as XmlElement;

			if( child != null )
			{
				value	= this.Deserialize( child, info, type );
				this.SetValue( info, parent, value );
			}
			else
			{
				// A matching node that is not an element contributes its InnerText as the raw
				// value.
				if( node != null )
				{
					this.SetValue( info, parent, node.InnerText );
				}
			}
		}

		private object		Deserialize( XmlElement ele, MemberInfo info, Type type )
		{
			object		ret	= null;
			// Nested non-enum types, nested structs included, are read as whole objects. Enums are
			// resolved by name. Other value types, strings and byte arrays return the raw text for
			// SetValue to convert.
			if( type.IsNested && !type.IsEnum )
			{
				ret	= this.Deserialize( ele, type );
			}
			else if( type.IsEnum )
			{
				ret	= this.Deserialize( type, ele.InnerText );
			}
			else if( type.IsValueType )
			{
				ret	= ele.InnerText;
			}
			else if( type.IsPrimitive || type == typeof(string) || type == typeof(byte[]) )
			{
				ret	= ele.InnerText;
			}
			else
			{
				// Only an exact match on the non-generic ICollection interface selects collection
				// handling. A type implementing only ICollection<T> is read as a plain object.
				if( this.CheckInterface( type, typeof(System.Collections.ICollection) ) )
				{
					ret	= this.CollectionDeserialize( ele, info, type );
				}
				else
				{
					ret	= this.Deserialize( ele, type );
				}
			}
			return ret;
		}

		/// <summary>
		/// Items are converted here rather than in SetValue because they are collected into a list.
		/// For example, an int item with text "3" yields 3 via Convert.ChangeType.
		/// </summary>
		private object		ItemDeserialize( XmlElement ele, Type type )
		{
			object		ret	= null;
			if( type.IsEnum )	//For enum type member.
			{
				ret	= this.Deserialize( type, ele.InnerText );
			}
			else if( ( !type.IsNested && type.IsValueType ) || type.IsPrimitive || type == typeof(string) )	//For value type members.
			{
				ret	= Convert.ChangeType( ele.InnerText, type );
			}
			else
			{
				ret	= this.Deserialize( ele, type );
			}
			return ret;
		}

		/// <summary>
		/// Returns the first child element whose name matches case-insensitively; text and other
		/// non-element nodes are skipped.
		/// </summary>
		private XmlElement	GetElement( XmlElement ele, string name )
		{
			foreach( XmlNode node in ele.ChildNodes )
			{
				XmlElement	ele2	= node as XmlElement;
				if( ele2 != null )
					if( string.Compare( node.Name, name, true ) == 0 )
						return ele2;
			}
			return null;
		}

		/// <summary>
		/// Unlike GetElement, any node type can match, so a comment or processing instruction with
		/// that name can be returned.
		/// </summary>
		private XmlNode		GetNode( XmlElement ele, string	name )
		{
			foreach( XmlNode node in ele.ChildNodes )
			{
				if( string.Compare( node.Name, name, true ) == 0 )
					return node;
			}
			return null;
		}

		/// <summary>
		/// Uses exact equality against each implemented interface, so derived or generic interfaces
		/// do not count.
		/// </summary>
		private bool		CheckInterface( Type tBase, Type tIf )
		{
			foreach( Type t in tBase.GetInterfaces() )
				if( t == tIf )
					return true;
			return false;
		}

		private object		ArrayDeserialize( XmlElement ele, MemberInfo memb, Type type, string refname )
		{
			Type				typeOfMyArrayMembers		= type.GetElementType();
			// An empty refname means the items need their own tag: XmlArrayItem's ElementName,
			// which may also override the item type, or else the element type's Name.
			if( string.IsNullOrEmpty( refname ) )
			{
				XmlArrayItemAttribute	xaia	= Attribute.GetCustomAttribute( memb, typeof(XmlArrayItemAttribute), true ) as XmlArrayItemAttribute;
				if( xaia != null )
				{
					refname	= xaia.ElementName;
					if( xaia.Type != null ) typeOfMyArrayMembers	= xaia.Type;
				}
				else
				{
					refname	= typeOfMyArrayMembers.Name;
				}
			}
			ArrayList	list	= new ArrayList();
			foreach( XmlNode node in ele.ChildNodes )
			{
				XmlElement	child	= node as XmlElement;
				if( child != null )
				{
					// This tag comparison is case-sensitive, unlike GetElement; children with
					// other names are ignored.
					if( child.Name == refname )
					{
						object	member	= this.ItemDeserialize( child, typeOfMyArrayMembers );
						list.Add( member );
					}
				}
			}
			// No matching children yields an empty array of the item type, not null.
			object		array	= list.ToArray( typeOfMyArrayMembers );
			return array;
		}

		/*	Collections which be able to be serialized must have Add method.	*/
		private object		CollectionDeserialize( XmlElement ele, MemberInfo info, Type type )
		{
			// The collection is created new through TypeInit, so it needs a public parameterless
			// constructor.
			IEnumerable	array	= (IEnumerable)this.TypeInit( type );

			XmlArrayItemAttribute	att	= Attribute.GetCustomAttribute( info, typeof(XmlArrayItemAttribute), true ) as XmlArrayItemAttribute;
			// Without XmlArrayItem on the member, the new collection is returned empty.
			if( att != null )
			{
				// Looks for Add taking the first generic argument, or object for non-generic
				// collections. If no such overload exists, e.g. Dictionary<K,V> has no Add(K), the
				// collection stays empty.
				MethodInfo	mi	= type.GetMethod( "Add", new Type[]{ type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object) } );
				if( mi != null )
				{
					string		refname		= att.ElementName;
					Type		refType		= att.Type ?? mi.GetParameters()[0].ParameterType;

					foreach( XmlNode node in ele.ChildNodes )
					{
						// The tag is resolved on the first node, from XmlRoot on the item type and
						// then its Name. After that it stays fixed for the remaining nodes.
						if( string.IsNullOrEmpty( refname ) )
						{
							XmlRootAttribute	xmlRoot	= Attribute.GetCustomAttribute( refType, typeof(XmlRootAttribute), true ) as XmlRootAttribute;
							if( xmlRoot != null )
								refname	= xmlRoot.ElementName;
						}
						if( string.IsNullOrEmpty( refname ) )
							refname	= refType.Name;

						if( node.NodeType == XmlNodeType.Element )
							if( refname == node.Name )
							{
								XmlElement	child;
								child	= node as XmlElement;
								object		obj	= this.ItemDeserialize( child, refType );
								mi.Invoke( array, new object[]{ obj } );
							}
					}
				}
			}
			return array;
		}

		private object		TypeInit( Type type )
		{
			// Activator.CreateInstance throws for reference types that lack a public parameterless
			// constructor.
			return Activator.CreateInstance( type );
		}
		/*	deserialize功能結束	*/

		private void		Serialize( XmlElement ele, object parent, MemberInfo info, object obj )
		{
			// obj is never null here, because the member loop skips null values before calling.
			Type				type	= obj.GetType();

			// Values equal to the member's DefaultValue are not written at all.
			if( this.ToSkip( info, type, obj ) )
				return;

			string				refname	= string.Empty;
			XmlElementAttribute	att		= Attribute.GetCustomAttribute( info, typeof(XmlElementAttribute), true ) as XmlElementAttribute;
			if( att != null )
				refname	= att.ElementName;
			else
			{
				XmlArrayAttribute	att2;
				att2	= Attribute.GetCustomAttribute( info, typeof(XmlArrayAttribute), true ) as XmlArrayAttribute;
				if( att2 != null )
					refname	= att2.ElementName;
			}

			if( string.IsNullOrEmpty( refname ) )
				refname	= info.Name;

			// Arrays marked XmlElement get no wrapper element. With an empty ElementName, items
			// are named by XmlArrayItem, XmlRoot or runtime type name. Otherwise every item takes
			// the XmlElement name.
			if( type.IsArray && att != null )//To skip another node for array.
			{
				if( string.IsNullOrEmpty( att.ElementName ) )
					this.ArraySerialize( ele, info, type, obj );
				else
					this.ArraySerialize( ele, info, obj as Array, refname );
				return;
			}

			// Everything else gets one child element named refname, which holds the value.
			XmlElement			child	= ele.OwnerDocument.CreateElement( refname );
			XmlNode				nnode	= ele.AppendChild( child );

			this.ArraySerialize( child, info, type, obj );

		}

		private void		ArraySerialize( XmlElement ele, MemberInfo info, Type type, object obj )
		{
			// Simple values are written with ToString, which uses the current culture; for
			// example, a double 1.5 becomes "1,5" under a comma-decimal culture. Nested non-enum
			// structs fall through to the object branch.
			if( ( !type.IsNested || type.IsEnum ) && ( type.IsPrimitive || obj is string || type.IsValueType ) )
			{
				ele.InnerText	= obj.ToString();
			}
			else if( obj is IEnumerable )
			{
				this.ArraySerialize( ele, info, obj as IEnumerable );
			}
			else
			{
				this.Serialize( ele, obj );
			}
		}

		private void		ArraySerialize( XmlElement ele, MemberInfo info, Array obj, string refname )
		{
			// Every item is dispatched on this element type, or on XmlArrayItem's Type, rather
			// than on the item's own runtime type.
			Type				typeOfMyArrayMembers	= obj.GetType().GetElementType();
			if( string.IsNullOrEmpty( refname ) )
			{
				XmlArrayItemAttribute	xaia	= Attribute.GetCustomAttribute( info, typeof(XmlArrayItemAttribute), true ) as XmlArrayItemAttribute;
				if( xaia != null )
				{
					refname	= xaia.ElementName;
					if( xaia.Type != null ) typeOfMyArrayMembers	= xaia.Type;
				}
				else
				{
					refname	= typeOfMyArrayMembers.Name;
				}
			}
			foreach( object mem in obj )
			{
				XmlElement	child	= ele.OwnerDocument.CreateElement( refname );
				XmlNode		nnode	= ele.AppendChild( child );
				this.ArraySerialize( child, info, typeOfMyArrayMembers, mem );
			}
		}

		private void		ArraySerialize( XmlElement ele, MemberInfo info, IEnumerable obj )
		{
			string				refname	= string.Empty;
			XmlArrayItemAttribute	xaia	= Attribute.GetCustomAttribute( info, typeof(XmlArrayItemAttribute), true ) as XmlArrayItemAttribute;
			if( xaia != null )
				refname	= xaia.ElementName;
			// Each item's tag comes from XmlArrayItem if given, else from XmlRoot on the item's
			// runtime type, else from its type name. For example, a List<int> without attributes
			// writes <Int32>5</Int32>.
			foreach( object mem in obj )
			{
				string	name	= string.Empty;

				Type	memType	= mem.GetType();

				if( string.IsNullOrEmpty( refname ) )
				{
					XmlRootAttribute	xr;
					xr	= Attribute.GetCustomAttribute( memType, typeof(XmlRootAttribute), true ) as XmlRootAttribute;
					if( xr != null )
						name	= xr.ElementName;
				}
				else
					name	= refname;

				if( string.IsNullOrEmpty( name ) )
					name	= memType.Name;
				XmlElement	child	= ele.OwnerDocument.CreateElement( name );
				XmlNode		nnode	= ele.AppendChild( child );
				this.ArraySerialize( child, info, memType, mem );
			}
		}

		private bool		ToSkip( MemberInfo info, Type type, object parent )
		{
			// Converts DefaultValue's value to the member's value type before comparing. For
			// example, DefaultValue(0) on a long holding 0L compares 0L with 0L and skips. If the
			// conversion throws, the raw default value is compared instead.
			DefaultValueAttribute	att	= Attribute.GetCustomAttribute( info, typeof(DefaultValueAttribute), true ) as DefaultValueAttribute;
			if( att != null )
			{
				try
				{
					object	conv	= Convert.ChangeType( att.Value, type );
					return parent.Equals( conv );
				}
				catch( Exception ) { }
				return parent.Equals( att.Value );
			}
			else return false;
		}

		private void		Serialize( XmlElement ele, object parent, MemberInfo[] infos )
		{
			foreach( MemberInfo info in infos )
			{
				// GetValue has already turned enums into names and byte arrays into base64
				// strings. Null values and members whose read failed are skipped.
				object		obj		= this.GetValue( info, parent );
				if( obj == null ) continue;

				Type		type	= obj.GetType();
				// Arrays go straight to the element writer, without passing through the attribute
				// loop below.
				if( type.IsArray )
				{
					if( !( obj is string ) )
					{
						this.Serialize( ele, parent, info, obj );
						continue;
					}
				}

				object[]	atrs	= this.GetCustomAttributes( info, true );
				if( atrs.Length == 0 )
				{
					this.Serialize( ele, parent, info, obj );
				}
				else
				{
					bool		doBasicSerialize	= true;
					// Mirrors the reading loop: XmlAttribute writes an attribute, XmlText writes
					// inner text, and XmlIgnore writes nothing. Only the first of these found is
					// used.
					foreach( Attribute atr in atrs )
					{
						if( atr is XmlAttributeAttribute )
						{
							XmlAttributeAttribute xaa	= atr as XmlAttributeAttribute;
							string		name	= xaa.AttributeName;
							if( string.IsNullOrEmpty( name ) ) name	= info.Name;
							if( !this.ToSkip( info, type, obj ) )
								ele.SetAttribute( name, obj.ToString() );
							doBasicSerialize	= false;
							break;
						}
						if( atr is XmlTextAttribute )
						{
							if( !this.ToSkip( info, type, obj ) )
								ele.InnerText	= obj.ToString();
							doBasicSerialize	= false;
							break;
						}
						if( atr is XmlIgnoreAttribute )
						{
							doBasicSerialize	= false;
							break;
						}
					}

					if( doBasicSerialize )
						this.Serialize( ele, parent, info, obj );
				}
			}
		}

		public XmlElement	SerializeAsChild( XmlElement ele, object obj )
		{
			string		name;
			// The element name comes from XmlRoot's ElementName on the runtime type, else the type
			// name. The filled element is returned to the caller.
			XmlRootAttribute	aroot	= Attribute.GetCustomAttribute( obj.GetType(), typeof(XmlRootAttribute), true ) as XmlRootAttribute;
			if( aroot != null )
				name	= aroot.ElementName;
			else
				name	= obj.GetType().Name;

			XmlElement	child	= XmlHelper.AppendChildElement( ele, name );
			this.Serialize( child, obj );
			return child;
		}

		/// <summary>
		/// Serialize object into Xml.
		/// </summary>
		public void		Serialize( XmlElement ele, object obj )
		{
			Type		type	= obj.GetType();
			FieldInfo[]	fields;
			fields	= type.GetFields( BindingFlags.Instance | BindingFlags.Public );
			PropertyInfo[]	props;
			props	= type.GetProperties( BindingFlags.Instance | BindingFlags.Public );

			this.Serialize( ele, obj, (MemberInfo[])fields );
			this.Serialize( ele, obj, (MemberInfo[])props );
		}

		public object		GetEnumString( Type type, object value )
		{
			FieldInfo[]	fields;
			fields	= type.GetFields( BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField );
			// Finds the static field whose value equals value, then returns its XmlEnum name if it
			// has one. Otherwise it returns value unchanged, which is also what happens for
			// combined flag values that match no single member.
			foreach( FieldInfo field in fields )
			{
				object		member	= type.InvokeMember( field.Name, BindingFlags.GetField, null, value, null );
				if( member.Equals( value ) )
				{
					XmlEnumAttribute	xea	= Attribute.GetCustomAttribute( field, typeof(XmlEnumAttribute), true ) as XmlEnumAttribute;
					if( xea != null )
						return xea.Name;
					break;
				}
			}
			return value;
		}

		private object		GetValue( MemberInfo info, object parent )
		{
			// Exceptions from the getter, including indexer properties called without arguments,
			// are traced, and null is returned so the member is skipped.
			FieldInfo		fi	= info as FieldInfo;
			if( fi != null )
			{
				try
				{
				object	ret	= fi.GetValue( parent );
				if( fi.FieldType.IsEnum )
					return this.GetEnumString( fi.FieldType, ret );
				if( fi.FieldType.IsGenericType ) return ret;
				if( ret is byte[] ) return Convert.ToBase64String( ret as byte[] );
				// Convert.ChangeType returns values already of the declared type. It throws for a
				// non-IConvertible value of another type, such as a derived instance in a
				// base-typed field, which ends in null.
				return Convert.ChangeType( ret, fi.FieldType );

				}
				catch( Exception ex ) { Trace.WriteLine( ex.Message ); }
				return null;
			}
			
			PropertyInfo	pi	= info as PropertyInfo;
			if( pi != null )
			{
				try
				{
				object	ret	= pi.GetValue( parent, null );
				if( pi.PropertyType.IsEnum )
					return this.GetEnumString( pi.PropertyType, ret );
				if( pi.PropertyType.IsGenericType ) return ret;
				if( ret is byte[] ) return Convert.ToBase64String( ret as byte[] );
				return Convert.ChangeType( ret, pi.PropertyType );
				}
				catch( Exception ex ) { Trace.WriteLine( ex.Message ); }
			}
			return null;
		}

		public void		SerializeAsChild( XmlElement parent, Type type, object obj, object defParent )
		{
			// The element is named from the given type rather than obj's runtime type.
			XmlRootAttribute	xra	= Attribute.GetCustomAttribute( type, typeof(XmlRootAttribute), true ) as XmlRootAttribute;
			string				name;
			if( xra != null )
				name	= xra.ElementName;
			else
				name	= type.Name;

			XmlElement	ele	= XmlHelper.AppendChildElement( parent, name );
			this.Serialize( ele, type, obj, defParent );
		}

		public void		Serialize( XmlElement ele, Type type, object obj, object defParent )
		{
			FieldInfo[]	fields;
			// Members come from the given type, so a derived obj writes only the members that type
			// declares.
			fields	= type.GetFields( BindingFlags.Instance | BindingFlags.Public );
			PropertyInfo[]	props;
			props	= type.GetProperties( BindingFlags.Instance | BindingFlags.Public );

			this.Serialize( ele, obj, defParent, (MemberInfo[])fields );
			this.Serialize( ele, obj, defParent, (MemberInfo[])props );
		}

		private void		Serialize( XmlElement ele, object parent, object defParent, MemberInfo[] infos )
		{
			foreach( MemberInfo info in infos )
			{
				object		obj		= this.GetValue( info, parent );
				// A null defParent makes this read throw inside GetValue and return null, so every
				// non-null member is then written.
				object		def		= this.GetValue( info, defParent );
				if( obj == null ) continue;
				// Members equal to the defaults object's value are dropped unless marked as key.
				if( this.SkipEquality( info, obj, def ) ) continue;

				Type		type	= obj.GetType();
				if( type.IsArray )
				{
					this.Serialize( ele, parent, info, obj, def );
					continue;
				}

				object[]	atrs	= this.GetCustomAttributes( info, true );
				if( atrs.Length == 0 )
				{
					this.Serialize( ele, parent, info, obj, def );
				}
				else
				{
					bool		doBasicSerialize	= true;
					foreach( Attribute atr in atrs )
					{
						if( atr is XmlAttributeAttribute )
						{
							XmlAttributeAttribute xaa	= atr as XmlAttributeAttribute;
							string		name	= xaa.AttributeName;
							if( string.IsNullOrEmpty( name ) ) name	= info.Name;
							if( !this.ToSkip( info, type, obj ) )
								ele.SetAttribute( name, obj.ToString() );
							doBasicSerialize	= false;
							break;
						}
						if( atr is XmlTextAttribute )
						{
							if( !this.ToSkip( info, type, obj ) )
								ele.InnerText	= obj.ToString();
							doBasicSerialize	= false;
							break;
						}
						if( atr is XmlIgnoreAttribute )
						{
							doBasicSerialize	= false;
							break;
						}
					}

					if( doBasicSerialize )
						this.Serialize( ele, parent, info, obj, def );
				}
			}
		}

		/// <summary>
		/// Members whose KeyAttribute has Key set are always written. Other members are skipped
		/// when they are the same reference as the default, both null included, or when Equals says
		/// they match. Boxed values such as 5 and 5 compare by value, while arrays compare by
		/// reference.
		/// </summary>
		private bool	SkipEquality( MemberInfo info, object obj, object def )
		{
			KeyAttribute	ka	= Attribute.GetCustomAttribute( info, typeof(KeyAttribute), true ) as KeyAttribute;
			bool			key	= ( ka != null && ka.Key );
			if( !key )
			{
				if( obj == def ) return true;
				if( obj != null ) return obj.Equals( def );
				if( def != null ) return def.Equals( obj );
			}
			return false;
		}

		private void		Serialize( XmlElement ele, object parent, MemberInfo info, object obj, object def )
		{
			Type				type	= obj.GetType();

			if( this.SkipEquality( info, obj, def ) )
				return;

			string				refname	= string.Empty;
			XmlElementAttribute	att		= Attribute.GetCustomAttribute( info, typeof(XmlElementAttribute), true ) as XmlElementAttribute;
			if( att != null )
				refname	= att.ElementName;
			else
			{
				XmlArrayAttribute	att2	= Attribute.GetCustomAttribute( info, typeof(XmlArrayAttribute), true ) as XmlArrayAttribute;
				if( att2 != null )
					refname	= att2.ElementName;
			}

			if( string.IsNullOrEmpty( refname ) )
				refname	= info.Name;

			// Unlike the path without defaults, an XmlElement array is always flattened, with
			// items named refname, which falls back to the member name.
			if( type.IsArray && att != null )//To skip another node for array.
			{
				this.ArraySerialize( ele, info, obj as Array, refname );
				return;
			}

			XmlElement			child	= ele.OwnerDocument.CreateElement( refname );
			XmlNode				nnode	= ele.AppendChild( child );

			this.ArraySerialize( child, info, type, obj, def );
		}

		private void		ArraySerialize( XmlElement ele, MemberInfo info, Type type, object obj, object def )
		{
			// Complex values recurse with the member's default as the new defaults object, so
			// nested members are compared one by one. Enumerables are written in full without
			// defaults, and simple values are written as text.
			if( ( type.IsNested && !type.IsEnum ) || !( type.IsPrimitive || obj is string || type.IsValueType ) )
			{
				if( obj is IEnumerable )
				{
					this.ArraySerialize( ele, info, obj as IEnumerable );
				}
				else
				{
					this.Serialize( ele, type, obj, def );
				}
			}
			else
			{
				ele.InnerText	= obj.ToString();
			}
		}
	}
}
