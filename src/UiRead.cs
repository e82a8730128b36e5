/*
 * Builds a UI GameObject tree from a SecurityElement description and makes each created object and
 * component visible to a Lua state as a global named by its underscore-joined path. startRead
 * creates the root under superUI. SetProperties adds each "Component" child by name and copies its
 * attributes into public fields, then into settable properties, by reflection. readOneGameObject
 * walks the "gameObjects" children recursively, filling in the object references that
 * SetProperties deferred, and readBasic applies position, rotation, scale and active state.
 * Callers must set currLoadGameLua and currLoadUIGroup before loading, because every step
 * registers into them; RegisterObject and RegisterResourceItem do the same registration for an
 * already existing hierarchy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Text.RegularExpressions;
using Game;
using UI;
using UnityEngine;

public class UiRead
{
	/// <summary>
	/// These values match the Lua C API type tags; setProtocol compares the result of lua_type
	/// against LUA_TFUNCTION.
	/// </summary>
	public const int LUA_TNIL = 0;

	public const int LUA_TBOOLEAN = 1;

	public const int LUA_TLIGHTUSERDATA = 2;

	public const int LUA_TNUMBER = 3;

	public const int LUA_TSTRING = 4;

	public const int LUA_TTABLE = 5;

	public const int LUA_TFUNCTION = 6;

	public const int LUA_TUSERDATA = 7;

	public const int LUA_TTHREAD = 8;

	private List<object> ContainList = new List<object>();

	/// <summary>
	/// Reflection cache keyed by component type name, then by field name; a lookup that finds no
	/// field is cached as null too, so later misses skip reflection.
	/// </summary>
	private static Dictionary<string, UiRead.PackFieldInfo> FieldDirector = new Dictionary<string, UiRead.PackFieldInfo>();

	/// <summary>
	/// Same two-level cache as FieldDirector, for public instance properties.
	/// </summary>
	private static Dictionary<string, UiRead.PackProperty> PropertyDirector = new Dictionary<string, UiRead.PackProperty>();

	/// <summary>
	/// Maps each registered Lua path to its luaData; registering the same path again replaces the
	/// entry, so the last object loaded under a path wins.
	/// </summary>
	public static Dictionary<string, luaData> ObjectPool = new Dictionary<string, luaData>();

	/// <summary>
	/// Lua state that receives every global created during a load; setLuaPath and setProtocol read
	/// it on each call, so it must be assigned before startRead or RegisterObject.
	/// </summary>
	public static LuaState currLoadGameLua = null;

	/// <summary>
	/// Group that collects font, atlas and clip references found while loading; it must be set
	/// before SetProperties meets a UILabel, UISprite, UIPopupList or Animation resource value.
	/// </summary>
	public static UIGroup currLoadUIGroup = null;

	/// <summary>
	/// Parent of every root built by startRead; Init looks it up by name only while it is still
	/// null.
	/// </summary>
	public static GameObject superUI = null;

	public static ResourceManager res = null;

	private static int child = 0;

	/// <summary>
	/// Hands the root's deferred references from rootRead to startRead, which passes them on to
	/// readOneGameObject to resolve against the root's children.
	/// </summary>
	private static List<object> rootContainList = null;

	/// <summary>
	/// Cache entry for one component type: the resolved Type and the fields already looked up on
	/// it.
	/// </summary>
	private class PackFieldInfo
	{
		public Type comType;

		public Dictionary<string, FieldInfo> table;
	}

	private class PackProperty
	{
		public Type comType;

		public Dictionary<string, PropertyInfo> table;
	}

	/// <summary>
	/// A reference from a component field to another object, kept until a child GameObject whose
	/// name equals objectName is created; the flags are tested in the order isTransForm,
	/// isComponent, isAnimation, and if none is set the GameObject itself is assigned.
	/// </summary>
	private class FieldData
	{
		public string objectName = string.Empty;

		public Component component;

		public FieldInfo field;

		public bool isTransForm;

		public bool isAnimation;

		public bool isComponent;

		/// <summary>
		/// Type name passed to GetComponent(string) when isComponent is set, either "UIWidget" or
		/// the full name of the field type.
		/// </summary>
		public string ComponentName;
	}

	/// <summary>
	/// Property counterpart of FieldData, resolved the same way but through PropertyInfo.SetValue.
	/// </summary>
	private class PropertyInfoData
	{
		public string objectName = string.Empty;

		public Component component;

		public PropertyInfo property;

		public bool isTransForm;

		public bool isAnimation;

		public bool isComponent;

		public string ComponentName;
	}

	public static void Init()
	{
		if (superUI == null)
		{
			superUI = GameObject.Find("UI Root (3D)");
		}
		if (res == null)
		{
			res = ResourceManager.GetInstance();
		}
	}

	/// <summary>
	/// Returns the public field fieldName of the type called typeName, caching both the type and
	/// each field lookup, so repeated attributes on the same component type cost one dictionary
	/// read.
	/// </summary>
	public static FieldInfo FromTypeGetField(string typeName, string fieldName)
	{
		if (FieldDirector.ContainsKey(typeName))
		{
			UiRead.PackFieldInfo packFieldInfo = FieldDirector[typeName];
			if (packFieldInfo.table.ContainsKey(fieldName))
			{
				return packFieldInfo.table[fieldName];
			}
			// A field not seen before on a cached type is looked up once and stored even if
			// GetField returns null.
			packFieldInfo.table[fieldName] = packFieldInfo.comType.GetField(fieldName);
			return packFieldInfo.table[fieldName];
		}
		else
		{
			UiRead.PackFieldInfo packFieldInfo2 = new UiRead.PackFieldInfo();
			// The entry is stored before the type is resolved, so the next call with this name
			// takes the cached branch.
			FieldDirector[typeName] = packFieldInfo2;
			// Type.GetType with a name that is not assembly-qualified searches only the calling
			// assembly and mscorlib, which is why the "UnityEngine." retry is followed by explicit
			// typeof fallbacks for the names listed below.
			Type type = Type.GetType(typeName);
			if (type == null)
			{
				type = Type.GetType("UnityEngine." + typeName);
			}
			if (type == null && typeName == "BoxCollider")
			{
				type = typeof(BoxCollider);
			}
			else if (type == null && typeName == "SphereCollider")
			{
				type = typeof(SphereCollider);
			}
			else if (type == null && typeName == "Animation")
			{
				type = typeof(Animation);
			}
			else if (type == null && typeName == "Animator")
			{
				type = typeof(Animator);
			}
			else if (type == null && typeName == "JoyControl")
			{
				type = typeof(JoyControl);
			}
			packFieldInfo2.comType = type;
			packFieldInfo2.table = new Dictionary<string, FieldInfo>();
			packFieldInfo2.table[fieldName] = packFieldInfo2.comType.GetField(fieldName);
			return packFieldInfo2.table[fieldName];
		}
	}

	/// <summary>
	/// Same lookup and caching as FromTypeGetField, but for public instance properties, so a
	/// property declared on a base class of the component type is found as well.
	/// </summary>
	public static PropertyInfo FromTypeGetProperty(string typeName, string fieldName)
	{
		if (PropertyDirector.ContainsKey(typeName))
		{
			UiRead.PackProperty packProperty = PropertyDirector[typeName];
			if (packProperty.table.ContainsKey(fieldName))
			{
				return packProperty.table[fieldName];
			}
			packProperty.table[fieldName] = packProperty.comType.GetProperty(fieldName, BindingFlags.Instance | BindingFlags.Public);
			return packProperty.table[fieldName];
		}
		else
		{
			UiRead.PackProperty packProperty2 = new UiRead.PackProperty();
			PropertyDirector[typeName] = packProperty2;
			Type type = Type.GetType(typeName);
			if (type == null)
			{
				type = Type.GetType("UnityEngine." + typeName);
			}
			if (type == null && typeName == "BoxCollider")
			{
				type = typeof(BoxCollider);
			}
			else if (type == null && typeName == "SphereCollider")
			{
				type = typeof(SphereCollider);
			}
			else if (type == null && typeName == "Animation")
			{
				type = typeof(Animation);
			}
			else if (type == null && typeName == "Animator")
			{
				type = typeof(Animator);
			}
			else if (type == null && typeName == "JoyControl")
			{
				type = typeof(JoyControl);
			}
			packProperty2.comType = type;
			packProperty2.table = new Dictionary<string, PropertyInfo>();
			packProperty2.table[fieldName] = packProperty2.comType.GetProperty(fieldName, BindingFlags.Instance | BindingFlags.Public);
			return packProperty2.table[fieldName];
		}
	}

	/// <summary>
	/// Entry point for loading one UI description; returns null when uixml is null.
	/// </summary>
	public static GameObject startRead(SecurityElement uixml)
	{
		Init();
		if (uixml != null)
		{
			// rootRead sets rootContainList as a side effect, and the next line reads it, so these
			// two calls must stay in this order.
			GameObject gameObject = rootRead(uixml, superUI);
			readOneGameObject(uixml, gameObject, gameObject.name, rootContainList);
			// Position, rotation, scale and active state are applied only after the whole subtree
			// has been built.
			readBasic(uixml, gameObject);
			return gameObject;
		}
		return null;
	}

	/// <summary>
	/// For each "Component" child of uixml, adds the component named by its "cname" attribute to
	/// super and writes every non-empty attribute into the matching field and then the matching
	/// property. Values that refer to other GameObjects are not set here; they are appended to
	/// containList for readOneGameObject to fill once the named child exists.
	/// </summary>
	public static void SetProperties(SecurityElement uixml, GameObject super, string supername, ref List<object> containList)
	{
		if (uixml.Children != null)
		{
			foreach (SecurityElement uixml2 in uixml.Children)
			{
				if (uixml2.Tag == "Component")
				{
					string text = uixml2.Attribute("cname");
					// AddComponent takes the type name as a string, so cname must name a component
					// type Unity can resolve.
					Component component = super.AddComponent(text);
					foreach (object obj in uixml2.Attributes)
					{
						DictionaryEntry dictionaryEntry = (DictionaryEntry)obj;
						string text2 = (string)dictionaryEntry.Key;
						string text3 = (string)dictionaryEntry.Value;
						// Every attribute, "cname" included, is tried as a field name; attributes
						// with no matching field get a null FieldInfo and are skipped.
						FieldInfo fieldInfo = FromTypeGetField(text, text2);
						if (text3 != null && text3.Length != 0)
						{
							if (fieldInfo != null)
							{
								Type fieldType = fieldInfo.FieldType;
								// Font, atlas and clip values are names, not objects: the name is
								// stored on the widget and an entry is added to
								// currLoadUIGroup.resourceData so the group can load the asset
								// later. RichText is the exception and gets its atlas straight
								// from ResourceManager.
								if (typeof(UIFont) == fieldType)
								{
									if (text == "UILabel")
									{
										UILabel uilabel = component as UILabel;
										if (uilabel != null)
										{
											ResourceLabel item = new ResourceLabel
											{
												uiFontName = text3,
												uiLabel = uilabel
											};
											uilabel.UIFontName = text3;
											currLoadUIGroup.resourceData.Add(item);
										}
									}
									else if (text == "UIPopupList")
									{
										UIPopupList uipopupList = component as UIPopupList;
										if (uipopupList != null)
										{
											ResourcePopList item2 = new ResourcePopList
											{
												uiFontName = text3,
												popList = uipopupList
											};
											uipopupList.UIFontName = text3;
											currLoadUIGroup.resourceData.Add(item2);
										}
									}
								}
								else if (typeof(UIAtlas) == fieldType)
								{
									if (text == "UISprite")
									{
										UISprite uisprite = component as UISprite;
										if (uisprite != null)
										{
											ResourceImage item3 = new ResourceImage
											{
												uiAtlasName = text3,
												uiSprite = uisprite
											};
											uisprite.UIAtlasName = text3;
											currLoadUIGroup.resourceData.Add(item3);
										}
									}
									else if (text == "UIPopupList")
									{
										UIPopupList uipopupList = component as UIPopupList;
										if (uipopupList != null)
										{
											ResourcePopList item4 = new ResourcePopList
											{
												uiAtlasName = text3,
												popList = uipopupList
											};
											uipopupList.UIAtlasName = text3;
											currLoadUIGroup.resourceData.Add(item4);
										}
									}
									else if (text == "RichText")
									{
										fieldInfo.SetValue(component, ResourceManager.GetInstance().GetUIAtlas(text3).atlas);
									}
								}
								else if (typeof(AnimationClip) == fieldType)
								{
									if (text == "Animation")
									{
										Animation animation = component as Animation;
										if (animation != null)
										{
											ResourceAnimationClip item5 = new ResourceAnimationClip
											{
												uiClipName = text3,
												ani = animation
											};
											currLoadUIGroup.resourceData.Add(item5);
										}
									}
								}
								else if (typeof(bool) == fieldType)
								{
									// Only the exact text "True" gives true; "true", "1" or
									// anything else gives false.
									fieldInfo.SetValue(component, text3 == "True");
								}
								else if (typeof(string) == fieldType)
								{
									fieldInfo.SetValue(component, text3);
								}
								else if (typeof(float) == fieldType)
								{
									fieldInfo.SetValue(component, float.Parse(text3));
								}
								else if (typeof(Vector3) == fieldType)
								{
									// Vector text is expected in the form "(1.5,2,0)": the first
									// and last characters are dropped, the rest is split on
									// commas, and the value is set only when the part count
									// matches the vector size; any other count leaves the field
									// unchanged.
									string text4 = text3;
									text4 = text4.Substring(1);
									text4 = text4.Substring(0, text4.Length - 1);
									string[] array = text4.Split(new char[]
									{
										','
									});
									if (array.Length == 3)
									{
										Vector3 value = Vector3.zero;
										value.x = float.Parse(array[0]);
										value.y = float.Parse(array[1]);
										value.z = float.Parse(array[2]);
										fieldInfo.SetValue(component, value);
									}
								}
								else if (typeof(Vector2) == fieldType)
								{
									string text5 = text3;
									text5 = text5.Substring(1);
									text5 = text5.Substring(0, text5.Length - 1);
									string[] array2 = text5.Split(new char[]
									{
										','
									});
									if (array2.Length == 2)
									{
										Vector2 value2 = Vector2.zero;
										value2.x = float.Parse(array2[0]);
										value2.y = float.Parse(array2[1]);
										fieldInfo.SetValue(component, value2);
									}
								}
								else if (typeof(Vector4) == fieldType)
								{
									string text6 = text3;
									text6 = text6.Substring(1);
									text6 = text6.Substring(0, text6.Length - 1);
									string[] array3 = text6.Split(new char[]
									{
										','
									});
									if (array3.Length == 4)
									{
										Vector4 value3 = Vector4.zero;
										value3.x = float.Parse(array3[0]);
										value3.y = float.Parse(array3[1]);
										value3.z = float.Parse(array3[2]);
										value3.w = float.Parse(array3[3]);
										fieldInfo.SetValue(component, value3);
									}
								}
								else if (typeof(Font) == fieldType)
								{
									// The attribute value is ignored; any non-empty value sets
									// ResourceManager's default font.
									fieldInfo.SetValue(component, ResourceManager.GetInstance().defaultFont);
								}
								else if (typeof(Color) == fieldType)
								{
									// The integer holds alpha in bits 24 to 31, then red, green
									// and blue; for example "-16776961" is 0xFF0000FF, which gives
									// alpha 255, red 0, green 0 and blue 255, so Color(0,0,1,1).
									// An opaque colour therefore needs a negative decimal, since
									// int.Parse rejects values above int.MaxValue.
									int num = int.Parse(text3, System.Globalization.NumberStyles.Integer);
									// The mask is a long, so num is widened with sign extension
									// first; the top byte of a negative num still comes out as 0
									// to 255.
									float num2 = (float)((num & 4278190080L) >> 24);
									float num3 = (float)((num & 16711680) >> 16);
									float num4 = (float)((num & 65280) >> 8);
									float num5 = (float)(num & 255);
									Color value4 = new Color(num3 / 255f, num4 / 255f, num5 / 255f, num2 / 255f);
									fieldInfo.SetValue(component, value4);
								}
								else if (typeof(GameObject) == fieldType)
								{
									// GameObject, Transform, Animation and widget references are
									// deferred because the object they name is created later, as a
									// child of super.
									UiRead.FieldData fieldData = new UiRead.FieldData();
									fieldData.objectName = text3;
									fieldData.component = component;
									fieldData.field = fieldInfo;
									containList.Add(fieldData);
								}
								else if (typeof(uint) == fieldType)
								{
									uint num6 = uint.Parse(text3);
									fieldInfo.SetValue(component, num6);
								}
								else if (typeof(Transform) == fieldType)
								{
									UiRead.FieldData fieldData2 = new UiRead.FieldData();
									fieldData2.objectName = text3;
									fieldData2.component = component;
									fieldData2.field = fieldInfo;
									fieldData2.isTransForm = true;
									containList.Add(fieldData2);
								}
								else if (typeof(Animation) == fieldType)
								{
									UiRead.FieldData fieldData3 = new UiRead.FieldData();
									fieldData3.objectName = text3;
									fieldData3.component = component;
									fieldData3.field = fieldInfo;
									fieldData3.isAnimation = true;
									containList.Add(fieldData3);
								}
								else if (typeof(UIWidget) == fieldType)
								{
									UiRead.FieldData fieldData4 = new UiRead.FieldData();
									fieldData4.objectName = text3;
									fieldData4.component = component;
									fieldData4.field = fieldInfo;
									fieldData4.isComponent = true;
									fieldData4.ComponentName = "UIWidget";
									containList.Add(fieldData4);
								}
								else if (typeof(UISprite) == fieldType || typeof(UILabel) == fieldType)
								{
									UiRead.FieldData fieldData5 = new UiRead.FieldData();
									fieldData5.objectName = text3;
									fieldData5.component = component;
									fieldData5.field = fieldInfo;
									fieldData5.isComponent = true;
									// ToString on the field type gives its full name, which is
									// what GetComponent(string) is later called with.
									fieldData5.ComponentName = fieldType.ToString();
									containList.Add(fieldData5);
								}
								else if (typeof(AnimationCurve) == fieldType)
								{
									// The value has the form
									// "post;pre;{t,v,in,out}{t,v,in,out}...": two WrapMode
									// integers and a list of keyframes. It is applied only when
									// the split on ';' yields exactly three parts.
									AnimationCurve curve = new AnimationCurve();
									UITweener uitweener = component as UITweener;
									string[] array4 = text3.Split(new char[]
									{
										';'
									});
									if (array4.Length == 3)
									{
										curve.postWrapMode = (WrapMode)int.Parse(array4[0]);
										curve.preWrapMode = (WrapMode)int.Parse(array4[1]);
										// The pattern matches each run of characters without
										// braces, so each "{...}" group yields its contents;
										// groups without exactly four comma-separated numbers are
										// skipped.
										Regex regex = new Regex("[^{}]+");
										MatchCollection matches = regex.Matches(array4[2]);
										for (int i = 0; i < matches.Count; i++)
										{
											string[] array5 = matches[i].Groups[0].Value.Split(new char[]
											{
												','
											});
											if (array5.Length == 4)
											{
												curve.AddKey(new Keyframe(float.Parse(array5[0]), float.Parse(array5[1]), float.Parse(array5[2]), float.Parse(array5[3])));
											}
										}
										// The curve is assigned to the UITweener's animationCurve
										// rather than through fieldInfo, so this case assumes the
										// component is a UITweener.
										uitweener.animationCurve = curve;
									}
								}
								else
								{
									// Any other field type is parsed as an integer; parse or
									// assignment failures are logged with the field name and
									// value, and loading continues.
									try
									{
										fieldInfo.SetValue(component, int.Parse(text3));
									}
									catch (Exception ex)
									{
										CLogger.Log(string.Concat(new object[]
										{
											fieldInfo.Name,
											"=",
											text3,
											" error==>",
											ex
										}), null);
									}
								}
							}
						}
					}
					// Second pass over the same attributes, this time against properties; an
					// attribute that names both a field and a property is applied twice, field
					// first.
					foreach (object obj2 in uixml2.Attributes)
					{
						DictionaryEntry dictionaryEntry2 = (DictionaryEntry)obj2;
						string text8 = (string)dictionaryEntry2.Key;
						string text9 = (string)dictionaryEntry2.Value;
						PropertyInfo propertyInfo = FromTypeGetProperty(text, text8);
						if (propertyInfo != null)
						{
							// Properties without a public setter are skipped.
							MethodInfo setMethod = propertyInfo.GetSetMethod();
							if (setMethod != null)
							{
								if (text9 != null && text9.Length != 0)
								{
									Type propertyType = propertyInfo.PropertyType;
									if (typeof(UIFont) == propertyType)
									{
										if (text == "UILabel")
										{
											UILabel uilabel2 = component as UILabel;
											if (uilabel2 != null)
											{
												ResourceLabel resourceLabel = new ResourceLabel();
												resourceLabel.uiFontName = text9;
												resourceLabel.uiLabel = uilabel2;
												uilabel2.UIFontName = text9;
												currLoadUIGroup.resourceData.Add(resourceLabel);
												// Each continue moves on to the next attribute once
												// the value has been handled.
												continue;
											}
										}
										else if (text == "UIPopupList")
										{
											UIPopupList uipopupList2 = component as UIPopupList;
											if (uipopupList2 != null)
											{
												ResourcePopList resourcePopList = new ResourcePopList();
												resourcePopList.uiFontName = text9;
												resourcePopList.popList = uipopupList2;
												uipopupList2.UIFontName = text9;
												currLoadUIGroup.resourceData.Add(resourcePopList);
												continue;
											}
										}
									}
									else if (typeof(UIAtlas) == propertyType)
									{
										if (text == "UISprite")
										{
											UISprite uisprite2 = component as UISprite;
											if (uisprite2 != null)
											{
												ResourceImage resourceImage = new ResourceImage();
												resourceImage.uiAtlasName = text9;
												resourceImage.uiSprite = uisprite2;
												uisprite2.UIAtlasName = text9;
												currLoadUIGroup.resourceData.Add(resourceImage);
												continue;
											}
										}
										else if (text == "UIPopupList")
										{
											UIPopupList uipopupList3 = component as UIPopupList;
											if (uipopupList3 != null)
											{
												ResourcePopList resourcePopList2 = new ResourcePopList();
												resourcePopList2.uiAtlasName = text9;
												resourcePopList2.popList = uipopupList3;
												uipopupList3.UIAtlasName = text9;
												currLoadUIGroup.resourceData.Add(resourcePopList2);
												continue;
											}
										}
										else if (text == "RichText")
										{
											propertyInfo.SetValue(component, ResourceManager.GetInstance().GetUIAtlas(text9).atlas, null);
											continue;
										}
									}
									else if (typeof(AnimationClip) == propertyType)
									{
										if (text == "Animation")
										{
											Animation animation2 = component as Animation;
											if (animation2 != null)
											{
												ResourceAnimationClip item6 = new ResourceAnimationClip
												{
													uiClipName = text9,
													ani = animation2
												};
												currLoadUIGroup.resourceData.Add(item6);
												continue;
											}
										}
									}
									else if (typeof(RuntimeAnimatorController) == propertyType)
									{
										Animator animator = component as Animator;
										// Loads the controller from Resources by the attribute's
										// path and assigns it directly to the Animator rather than
										// through propertyInfo.
										object runtimeAnimatorController = Resources.Load(text9, typeof(RuntimeAnimatorController));
										animator.runtimeAnimatorController = (RuntimeAnimatorController)runtimeAnimatorController;
									}
									else if (typeof(Texture) == propertyType)
									{
										// Resources.Load by path; if the asset is not found, null
										// is assigned.
										Texture value5 = (Texture)Resources.Load(text9);
										propertyInfo.SetValue(component, value5, null);
									}
									else if (typeof(bool) == propertyType)
									{
										propertyInfo.SetValue(component, text9 == "True", null);
									}
									else if (typeof(string) == propertyType)
									{
										propertyInfo.SetValue(component, text9, null);
									}
									else if (typeof(float) == propertyType)
									{
										propertyInfo.SetValue(component, float.Parse(text9), null);
									}
									else if (typeof(Vector3) == propertyType)
									{
										string text10 = text9;
										text10 = text10.Substring(1);
										text10 = text10.Substring(0, text10.Length - 1);
										string[] array6 = text10.Split(new char[]
										{
											','
										});
										if (array6.Length == 3)
										{
											Vector3 value6 = Vector3.zero;
											value6.x = float.Parse(array6[0]);
											value6.y = float.Parse(array6[1]);
											value6.z = float.Parse(array6[2]);
											propertyInfo.SetValue(component, value6, null);
										}
									}
									else if (typeof(Vector2) == propertyType)
									{
										string text11 = text9;
										text11 = text11.Substring(1);
										text11 = text11.Substring(0, text11.Length - 1);
										string[] array7 = text11.Split(new char[]
										{
											','
										});
										if (array7.Length == 2)
										{
											Vector2 value7 = Vector2.zero;
											value7.x = float.Parse(array7[0]);
											value7.y = float.Parse(array7[1]);
											propertyInfo.SetValue(component, value7, null);
										}
									}
									else if (typeof(Vector4) == propertyType)
									{
										string text12 = text9;
										text12 = text12.Substring(1);
										text12 = text12.Substring(0, text12.Length - 1);
										string[] array8 = text12.Split(new char[]
										{
											','
										});
										if (array8.Length == 4)
										{
											Vector4 value8 = Vector4.zero;
											value8.x = float.Parse(array8[0]);
											value8.y = float.Parse(array8[1]);
											value8.z = float.Parse(array8[2]);
											value8.w = float.Parse(array8[3]);
											propertyInfo.SetValue(component, value8, null);
										}
									}
									else
									{
										if (typeof(Font) == propertyType)
										{
											// As in the field pass, any non-empty value sets the
											// default font.
											propertyInfo.SetValue(component, ResourceManager.GetInstance().defaultFont, null);
											continue;
										}
										if (typeof(Color) == propertyType)
										{
											// Same ARGB unpacking as the field pass; see the
											// worked example there.
											int num7 = int.Parse(text9, System.Globalization.NumberStyles.Integer);
											float num8 = (float)((num7 & 4278190080L) >> 24);
											float num9 = (float)((num7 & 16711680) >> 16);
											float num10 = (float)((num7 & 65280) >> 8);
											float num11 = (float)(num7 & 255);
											Color value9 = new Color(num9 / 255f, num10 / 255f, num11 / 255f, num8 / 255f);
											propertyInfo.SetValue(component, value9, null);
											continue;
										}
										// Deferred like the field references, but recorded as
										// PropertyInfoData so resolution uses
										// PropertyInfo.SetValue.
										if (typeof(GameObject) == propertyType)
										{
											UiRead.PropertyInfoData propertyInfoData = new UiRead.PropertyInfoData();
											propertyInfoData.objectName = text9;
											propertyInfoData.component = component;
											propertyInfoData.property = propertyInfo;
											containList.Add(propertyInfoData);
											continue;
										}
										if (typeof(uint) == propertyType)
										{
											uint value10 = uint.Parse(text9);
											propertyInfo.SetValue(component, value10, null);
											continue;
										}
										if (typeof(Transform) == propertyType)
										{
											UiRead.PropertyInfoData propertyInfoData2 = new UiRead.PropertyInfoData();
											propertyInfoData2.objectName = text9;
											propertyInfoData2.component = component;
											propertyInfoData2.property = propertyInfo;
											propertyInfoData2.isTransForm = true;
											containList.Add(propertyInfoData2);
											continue;
										}
										if (typeof(Animation) == propertyType)
										{
											UiRead.PropertyInfoData propertyInfoData3 = new UiRead.PropertyInfoData();
											propertyInfoData3.objectName = text9;
											propertyInfoData3.component = component;
											propertyInfoData3.property = propertyInfo;
											propertyInfoData3.isAnimation = true;
											containList.Add(propertyInfoData3);
											continue;
										}
										if (typeof(UIWidget) == propertyType)
										{
											UiRead.PropertyInfoData propertyInfoData4 = new UiRead.PropertyInfoData();
											propertyInfoData4.objectName = text9;
											propertyInfoData4.component = component;
											propertyInfoData4.property = propertyInfo;
											propertyInfoData4.isComponent = true;
											propertyInfoData4.ComponentName = "UIWidget";
											containList.Add(propertyInfoData4);
											continue;
										}
										if (typeof(UISprite) == propertyType || typeof(UILabel) == propertyType)
										{
											UiRead.PropertyInfoData propertyInfoData5 = new UiRead.PropertyInfoData();
											propertyInfoData5.objectName = text9;
											propertyInfoData5.component = component;
											propertyInfoData5.property = propertyInfo;
											propertyInfoData5.isComponent = true;
											propertyInfoData5.ComponentName = propertyType.ToString();
											containList.Add(propertyInfoData5);
											continue;
										}
										// Remaining property types fall back to an integer parse,
										// and failures are only logged.
										try
										{
											propertyInfo.SetValue(component, int.Parse(text9), null);
										}
										catch (Exception ex2)
										{
											CLogger.Log(ex2, null);
										}
									}
								}
							}
						}
					}
					// Gives a UILabel without a trueTypeFont the default font once all attributes
					// have been applied.
					if (string.Compare(text, "UILabel") == 0)
					{
						UILabel uilabel3 = (UILabel)component;
						if (uilabel3.trueTypeFont == null)
						{
							uilabel3.trueTypeFont = ResourceManager.GetInstance().defaultFont;
						}
					}
					// Components are registered under the owner's path plus "_" plus cname, for
					// example "Bag_Panel_UILabel"; two components with the same cname on one
					// object get the same path, and the later one replaces the earlier.
					string superName = supername;
					superName = superName + "_" + text;
					setLuaPath(component, superName, text);
					// ProtocolBind is bound after setLuaPath, so the component already exists in
					// ObjectPool under its own path when SetBindProtocol runs.
					if (text == "ProtocolBind")
					{
						SetBindProtocol(component, false);
					}
					else if (string.Compare(text, "UIModelContainer") == 0)
					{
						// UIModelAutoContainer is cast to UIModelContainer as well, so it must
						// derive from UIModelContainer.
						UIModelContainer uimodelContainer = (UIModelContainer)component;
						uimodelContainer.uigroup = currLoadUIGroup;
					}
					else if (string.Compare(text, "UIModelAutoContainer") == 0)
					{
						UIModelContainer uimodelContainer = (UIModelContainer)component;
						uimodelContainer.uigroup = currLoadUIGroup;
					}
					else if (string.Compare(text, "CountDown") == 0)
					{
						// CountDown components are also added to EventFetch's list, in addition to
						// being linked to the current group.
						CountDown countDown = (CountDown)component;
						countDown.uigroup = currLoadUIGroup;
						EventFetch.GetInstance().countDownList.Add(countDown);
					}
					// Every event listener component gets the Lua state currently being loaded
					// into.
					if (component is ListenerEventBase)
					{
						ListenerEventBase listenerEventBase = (ListenerEventBase)component;
						listenerEventBase.SetLuaState(currLoadGameLua);
					}
				}
			}
		}
	}

	/// <summary>
	/// Creates the root under gsuper and fills its components. The reference list built here is
	/// kept so that startRead can resolve it against the root's children.
	/// </summary>
	public static GameObject rootRead(SecurityElement uixml, GameObject gsuper)
	{
		string text = uixml.Attribute("name");
		// NGUITools.AddChild creates the root under gsuper; its Lua path is just its name, with no
		// prefix.
		GameObject gameObject = NGUITools.AddChild(gsuper);
		gameObject.name = text;
		setLuaPath(gameObject, text, "UnityEngine.GameObject");
		// The root's deferred references go into this fresh list, not into the containList shared
		// with other calls.
		List<object> list = new List<object>();
		SetProperties(uixml, gameObject, text, ref list);
		rootContainList = list;
		return gameObject;
	}

	/// <summary>
	/// For each "gameObjects" child of uixml, creates a GameObject under gsuper, fills its
	/// components, and then sets any entry in contain whose objectName equals the new child's name.
	/// References therefore resolve only to direct children of the object that declared them;
	/// unmatched entries stay unset, and if several children share a name, each one is assigned in
	/// turn and the last wins.
	/// </summary>
	public static void readOneGameObject(SecurityElement uixml, GameObject gsuper, string lua_path, List<object> contain)
	{
		if (uixml.Children != null)
		{
			foreach (SecurityElement uixml2 in uixml.Children)
			{
				if (uixml2.Tag == "gameObjects")
				{
					// Holds this child's own deferred references, which are resolved against its
					// children in the recursive call below.
					List<object> list = new List<object>();
					GameObject gameObject = NGUITools.AddChild(gsuper);
					string text = uixml2.Attribute("name");
					// Paths join names with underscores, and the separator is omitted when the
					// parent path is empty; for example root "Bag", child "Panel" and grandchild
					// "Btn" give "Bag_Panel_Btn".
					string text2 = lua_path + ((lua_path.Length > 0) ? "_" : string.Empty) + text;
					gameObject.name = text;
					setLuaPath(gameObject, text2, "UnityEngine.GameObject");
					// Components are added before references are resolved, so a GetComponent
					// lookup on this child can find them.
					SetProperties(uixml2, gameObject, text2, ref list);
					if (contain != null && contain.Count > 0)
					{
						foreach (object obj in contain)
						{
							if (obj is FieldData)
							{
								FieldData fieldData = (FieldData)obj;
								if (fieldData.objectName.Equals(gameObject.name))
								{
									if (fieldData.isTransForm)
									{
										fieldData.field.SetValue(fieldData.component, gameObject.transform);
									}
									else if (fieldData.isComponent)
									{
										// The component is looked up by name on the referenced
										// child; if that child has no such component, null is
										// assigned.
										Component component = gameObject.GetComponent(fieldData.ComponentName);
										fieldData.field.SetValue(fieldData.component, component);
									}
									else if (fieldData.isAnimation)
									{
										Animation component2 = gameObject.GetComponent<Animation>();
										fieldData.field.SetValue(fieldData.component, component2);
									}
									else
									{
										fieldData.field.SetValue(fieldData.component, gameObject);
									}
								}
							}
							else
							{
								PropertyInfoData propertyInfoData = (PropertyInfoData)obj;
								if (propertyInfoData.objectName.Equals(gameObject.name))
								{
									if (propertyInfoData.isTransForm)
									{
										propertyInfoData.property.SetValue(propertyInfoData.component, gameObject.transform, null);
									}
									else if (propertyInfoData.isComponent)
									{
										Component component3 = gameObject.GetComponent(propertyInfoData.ComponentName);
										propertyInfoData.property.SetValue(propertyInfoData.component, component3, null);
									}
									else if (propertyInfoData.isAnimation)
									{
										Animation component4 = gameObject.GetComponent<Animation>();
										propertyInfoData.property.SetValue(propertyInfoData.component, component4, null);
									}
									else
									{
										propertyInfoData.property.SetValue(propertyInfoData.component, gameObject, null);
									}
								}
							}
						}
					}
					// Recursion is depth first, so a child's whole subtree is built before its
					// next sibling.
					readOneGameObject(uixml2, gameObject, text2, list);
					// readBasic runs after the subtree, so a child marked inactive is switched off
					// only once its descendants exist.
					readBasic(uixml2, gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Registers a ProtocolBind with UIBindFetch under its MSG_ID and, when it names a target
	/// component whose fullName is already in ObjectPool, tells Lua about the binding through
	/// addProtocol, or addSubProtocol when isSub is true.
	/// </summary>
	public static void SetBindProtocol(Component component, bool isSub = false)
	{
		ProtocolBind protocolBind = (ProtocolBind)component;
		protocolBind.SetBindLuaState(currLoadGameLua);
		UIBindFetch.GetInstance().AddUIBind(protocolBind.MSG_ID, protocolBind);
		if (protocolBind != null && protocolBind.EComponentName != null && protocolBind.EComponentName.Length > 0 && ObjectPool.ContainsKey(protocolBind.fullName))
		{
			string function = "addProtocol";
			if (isSub)
			{
				function = "addSubProtocol";
			}
			if (!string.IsNullOrEmpty(protocolBind.EComponentName_Fun))
			{
				// EComponentName_Fun is split on '|' into a getter and a property, for example
				// "getText|text" gives "getText" and "text"; the value needs at least one '|' so
				// that array[1] exists.
				string[] array = protocolBind.EComponentName_Fun.Split(new char[]
				{
					'|'
				});
				// A non-empty AssignmentFun takes the place of the first part of
				// EComponentName_Fun.
				if (!string.IsNullOrEmpty(protocolBind.AssignmentFun))
				{
					setProtocol(function, protocolBind.bingProKey, protocolBind.ProtocolField, protocolBind.fullName, protocolBind.AssignmentFun, array[1], protocolBind.ChildGameObject);
				}
				else
				{
					setProtocol(function, protocolBind.bingProKey, protocolBind.ProtocolField, protocolBind.fullName, array[0], array[1], protocolBind.ChildGameObject);
				}
			}
			else
			{
				// Without EComponentName_Fun, both the return type and the property are passed as
				// empty strings.
				setProtocol(function, protocolBind.bingProKey, protocolBind.ProtocolField, protocolBind.fullName, string.Empty, string.Empty, protocolBind.ChildGameObject);
			}
		}
	}

	/// <summary>
	/// Calls the Lua global named function with six string arguments and no results; if the global
	/// is not a function, nothing is called.
	/// </summary>
	public static void setProtocol(string function, string ProtocolName, string field, string path, string returntype, string prop, string childname)
	{
		if (currLoadGameLua == null)
		{
			CLogger.LogError("currLoadObject == null error!!!!!", null);
		}
		LuaState luaState = currLoadGameLua;
		LuaState.ST_LUA_THREAD luathread = luaState.GetLuaState();
		// Pushes the global onto the stack; each branch below removes it, keeping the stack
		// balanced.
		lua.lua_getglobal(luathread.L, function);
		int num = lua.lua_type(luathread.L, -1);
		if (num == LUA_TFUNCTION)
		{
			lua.lua_pushstring(luathread.L, ProtocolName);
			lua.lua_pushstring(luathread.L, field);
			lua.lua_pushstring(luathread.L, path);
			lua.lua_pushstring(luathread.L, returntype);
			lua.lua_pushstring(luathread.L, prop);
			lua.lua_pushstring(luathread.L, childname);
			// pcall pops the function and its six arguments; a non-zero status means the call
			// raised an error, which is logged.
			int num2 = lua.lua_pcall(luathread.L, 6, 0, 0);
			if (num2 != 0)
			{
				CLogger.LogError(lua.geterror(luathread.L), null);
			}
		}
		else
		{
			// The value that was not a function is popped so it is not left on the stack.
			lua.lua_pop(luathread.L, 1);
		}
	}

	/// <summary>
	/// Publishes obj to Lua as a global named path and records it in ObjectPool under the same key;
	/// an existing global or pool entry with that path is replaced.
	/// </summary>
	private static void setLuaPath(UnityEngine.Object obj, string path, string lastName)
	{
		if (currLoadGameLua == null)
		{
			CLogger.LogError("currLoadObject == null error!!!!!", null);
		}
		LuaState luaState = currLoadGameLua;
		LuaState.ST_LUA_THREAD luathread = luaState.GetLuaState();
		luaData luaData = new luaData();
		luaData.obj = obj;
		luaData.calssName = lastName;
		luaData.fullName = path;
		// GCHandle.Alloc keeps luaData reachable while Lua holds only the raw handle; the handle's
		// IntPtr is what gets stored in the userdata.
		IntPtr intPtr = GCHandle.ToIntPtr(GCHandle.Alloc(luaData));
		// Allocates userdata the size of a pointer and copies the handle pointer into it.
		lua.lua_newuserdata_ptr(luathread.L, IntPtr.Size, ref intPtr);
		// luaL_getmetatable pushes the "View" metatable above the userdata, so -2 refers to the
		// userdata when the metatable is set; setglobal then pops the userdata.
		lua.luaL_getmetatable(luathread.L, "View");
		lua.lua_setmetatable(luathread.L, -2);
		lua.lua_setglobal(luathread.L, path);
		ObjectPool[path] = luaData;
	}

	/// <summary>
	/// Applies the name, active flag and local transform given by xml's attributes to obj.
	/// </summary>
	public static void readBasic(SecurityElement xml, GameObject obj)
	{
		string name = xml.Attribute("name");
		// The x, y and active attributes must be present and numeric; a missing one makes the
		// parse throw. Rotation and scale attributes are optional.
		float x = float.Parse(xml.Attribute("x"));
		float y = float.Parse(xml.Attribute("y"));
		// Only "1" makes the object active; any other integer deactivates it. For example x="10",
		// y="-20" and active="0" give an inactive object at (10,-20,0) with scale (1,1,1).
		int num = int.Parse(xml.Attribute("active"));
		obj.SetActive(num == 1);
		obj.name = name;
		// The z position is always 0.
		Vector3 localPosition = new Vector3(x, y, 0f);
		obj.transform.localPosition = localPosition;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		// Missing or empty rotation values default to 0 degrees, and missing scale values default
		// to 1.
		if (!string.IsNullOrEmpty(xml.Attribute("rotationx")))
		{
			num2 = float.Parse(xml.Attribute("rotationx"));
		}
		if (!string.IsNullOrEmpty(xml.Attribute("rotationy")))
		{
			num3 = float.Parse(xml.Attribute("rotationy"));
		}
		if (!string.IsNullOrEmpty(xml.Attribute("rotationz")))
		{
			num4 = float.Parse(xml.Attribute("rotationz"));
		}
		float x2 = 1f;
		float y2 = 1f;
		float z = 1f;
		if (!string.IsNullOrEmpty(xml.Attribute("scalex")))
		{
			x2 = float.Parse(xml.Attribute("scalex"));
		}
		if (!string.IsNullOrEmpty(xml.Attribute("scaley")))
		{
			y2 = float.Parse(xml.Attribute("scaley"));
		}
		if (!string.IsNullOrEmpty(xml.Attribute("scalez")))
		{
			z = float.Parse(xml.Attribute("scalez"));
		}
		Vector3 localEulerAngles = new Vector3(num2, num3, num4);
		obj.transform.localEulerAngles = localEulerAngles;
		obj.transform.localScale = new Vector3(x2, y2, z);
	}

	/// <summary>
	/// Adds resource entries to currLoadUIGroup for every UILabel, UIPopupList and UISprite under
	/// obj, inactive ones included, using the font and atlas names those widgets already carry
	/// rather than names read from a description.
	/// </summary>
	public static void RegisterResourceItem(GameObject obj)
	{
		UILabel[] componentsInChildren = obj.GetComponentsInChildren<UILabel>(true);
		int i = 0;
		int num = componentsInChildren.Length;
		while (i < num)
		{
			UILabel uilabel = componentsInChildren[i];
			ResourceLabel item = new ResourceLabel
			{
				uiFontName = uilabel.UIFontName,
				uiLabel = uilabel
			};
			currLoadUIGroup.resourceData.Add(item);
			i++;
		}
		UIPopupList[] componentsInChildren2 = obj.GetComponentsInChildren<UIPopupList>(true);
		int j = 0;
		int num2 = componentsInChildren2.Length;
		while (j < num2)
		{
			UIPopupList uipopupList = componentsInChildren2[j];
			ResourcePopList item2 = new ResourcePopList
			{
				uiFontName = uipopupList.UIFontName,
				uiAtlasName = uipopupList.UIAtlasName,
				popList = uipopupList
			};
			currLoadUIGroup.resourceData.Add(item2);
			j++;
		}
		UISprite[] componentsInChildren3 = obj.GetComponentsInChildren<UISprite>(true);
		int k = 0;
		int num3 = componentsInChildren3.Length;
		while (k < num3)
		{
			UISprite uisprite = componentsInChildren3[k];
			ResourceImage item3 = new ResourceImage
			{
				uiAtlasName = uisprite.UIAtlasName,
				uiSprite = uisprite
			};
			currLoadUIGroup.resourceData.Add(item3);
			k++;
		}
	}

	/// <summary>
	/// Registers an existing GameObject, its components and its whole subtree in Lua, using
	/// superPath plus "_" plus the object's name as the path, and binds ProtocolBind components as
	/// sub-protocols.
	/// </summary>
	public static void RegisterObject(GameObject obj, string superPath)
	{
		string text = superPath + "_" + obj.name;
		setLuaPath(obj, text, "UnityEngine.GameObject");
		// GetComponents returns null entries for components whose script cannot be loaded, which
		// the null check skips.
		Component[] components = obj.GetComponents<Component>();
		foreach (Component component in components)
		{
			if (component != null)
			{
				// Transform and Rigidbody components are not registered.
				if (!(component is Transform) && !(component is Rigidbody))
				{
					// The suffix here is the full type name, for example
					// "Bag_Btn_UnityEngine.BoxCollider", unlike SetProperties, which uses the
					// cname text as written.
					string text2 = text + "_" + component.GetType().ToString();
					setLuaPath(component, text2, component.GetType().ToString());
					if (component is ListenerEventBase)
					{
						ListenerEventBase listenerEventBase = (ListenerEventBase)component;
						listenerEventBase.SetLuaState(currLoadGameLua);
					}
					else if (component is ProtocolBind)
					{
						ProtocolBind protocolBind = (ProtocolBind)component;
						// The binding target is rebuilt from this object's path and
						// EComponentName, so SetBindProtocol finds it in ObjectPool only if that
						// component was registered earlier in this loop.
						protocolBind.fullName = text + "_" + protocolBind.EComponentName;
						SetBindProtocol(component, true);
					}
				}
			}
		}
		// Children are visited in transform order, each under this object's path.
		int childCount = obj.transform.childCount;
		for (int j = 0; j < childCount; j++)
		{
			Transform childTransform = obj.transform.GetChild(j);
			GameObject gameObject = childTransform.gameObject;
			RegisterObject(gameObject, text);
		}
	}
}
