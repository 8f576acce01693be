/*
 * Converts skill effect compositions between a serializable form and an internal form. In the
 * serializable form curves are UKey arrays and vectors and colors are UVector objects; the
 * internal form uses AnimationCurve, Vector3 and Color. ToInteralData and ToOutputData walk the
 * composition and then each clip field by field, delegating to the small key, vector and color
 * converters at the end. CloneInternalData copies internal data with freshly built curves.
 * UFXComposeToJsonPrettyPrint serializes a composition with LitJson and deletes keys that hold
 * listed default values or are always dropped; JsonToUFXCompose reads such text back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class UFXData : MonoBehaviour 
{
	/// <summary>
	/// Holds a single double-quote character for building quoted JSON text.
	/// </summary>
	public const string backslash = "\"";

	//判断两个数字是否相等，保留小数点后3位数字
	public static bool IsNumberNearSame(double a, double b)
	{
		// Both values pass through float and are truncated, not rounded, after scaling by 1000:
		// 1.2344 and 1.2349 both give 1234 and are equal, while 1.2341 and 1.2339 give 1234 and
		// 1233 and are not.
		int ta = (int)((float)a * 1000);
		int tb = (int)((float)b * 1000);

		return ta == tb;
	}
	
	//判断一个Vector3是否为零，或者是不存在
	public static bool IsUVectorZero(JsonData uvector)
	{
		// A null value counts as not zero, so the caller keeps the key.
		if ((object)uvector == null)
		{
			return false;
		}

		// Nulls that the serializing step turned into empty strings arrive here as string data
		// with empty text, and are also reported as not zero.
		if (uvector.ToString() == string.Empty)
		{
			return false;
		}

		// Only an exact zero in all three components counts; 0.0001 in any one keeps the vector.
		return (((double)(uvector["x"])) == 0 && 
		        ((double)(uvector["y"])) == 0 && 
		        ((double)(uvector["z"])) == 0);
	}
	
	//判断是否是一个空的曲线
	public static bool IsUKeyArrayZero(JsonData ukeys)
	{
		// Unlike IsUVectorZero, null reports empty, so the caller removes the key.
		if ((object)ukeys == null)
		{
			return true;
		}
		
		if (ukeys.Count == 0)
		{
			return true;
		}

		return false;
	}
	
	//Json格式的字节流，省略默认值
	public static string UFXComposeToJsonPrettyPrint(UFXCompose input)
	{
		UFXComposeInternal tdata = ToInteralData(input);
		UFXCompose refData = ToOutputData(tdata);
		refData.clips = new UFXClip[0];

		// The input composition is serialized as given, clips included.
		string viewStr = JsonMapper.ToJson(input);
		// Null values followed by a comma become empty strings, so the string checks below compare
		// against string.Empty.
		viewStr = viewStr.Replace(":null,", ":\"\",");
		JsonData json = JsonMapper.ToObject(viewStr);
		
		//optimize the json view
		{
			// Top-level keys are dropped when they hold the listed value, such as fps 30 or
			// skillEndFrame 30, so a reader has to treat an absent key as that value.
			if ((int)(json["fps"]) == 30)
			{
				((IDictionary)json).Remove("fps");
			}

			if ((int)(json["loopBeginFrame"]) == 0)
			{
				((IDictionary)json).Remove("loopBeginFrame");
			}
			
			if ((int)(json["loopEndFrame"]) == 0)
			{
				((IDictionary)json).Remove("loopEndFrame");
			}
			
			if ((int)(json["bloodDisplayFrame"]) == 0)
			{
				((IDictionary)json).Remove("bloodDisplayFrame");
			}
			
			if ((int)(json["skillEndFrame"]) == 30)
			{
				((IDictionary)json).Remove("skillEndFrame");
			}
			
			if ((bool)(json["parentUFXToAttacker"]) == false)
			{
				((IDictionary)json).Remove("parentUFXToAttacker");
			}

			((IDictionary)json).Remove("playerAnimPrefix");
			((IDictionary)json).Remove("playerAnimPrefixList");

			JsonData jsClips = json["clips"];
			// Each clip object is trimmed in place inside json, so the final ToJson sees the
			// removals.
			for (int i = 0; i < jsClips.Count; i++)
			{
				JsonData jsClip = jsClips[i];
				// String keys are dropped when they hold an empty string.
				if ((string)(jsClip["fileName"]) == string.Empty)
				{
					((IDictionary)jsClip).Remove("fileName");
				}

				if ((string)(jsClip["path"]) == string.Empty)
				{
					((IDictionary)jsClip).Remove("path");
				}

				if ((string)(jsClip["sendMsgClip"]) == string.Empty)
				{
					((IDictionary)jsClip).Remove("sendMsgClip");
				}

				if ((string)(jsClip["sendMsg"]) == string.Empty)
				{
					((IDictionary)jsClip).Remove("sendMsg");
				}

				if ((string)(jsClip["sendVal"]) == string.Empty)
				{
					((IDictionary)jsClip).Remove("sendVal");
				}

				if ((string)(jsClip["animClip"]) == string.Empty)
				{
					((IDictionary)jsClip).Remove("animClip");
				}

				
				if ((string)(jsClip["fromTarget"]) == string.Empty)
				{
					((IDictionary)jsClip).Remove("fromTarget");
				}

				if ((string)(jsClip["toTarget"]) == string.Empty)
				{
					((IDictionary)jsClip).Remove("toTarget");
				}

				// Booleans are dropped when false, except fxOpt1, fxOpt2, fxOpt3 and lookRotation,
				// which are dropped when true.
				if ((bool)(jsClip["animLoop"]) == false)
				{
					((IDictionary)jsClip).Remove("animLoop");
				}

				if ((bool)(jsClip["hideFlag"]) == false)
				{
					((IDictionary)jsClip).Remove("hideFlag");
				}

				if ((bool)(jsClip["damageFlag"]) == false)
				{
					((IDictionary)jsClip).Remove("damageFlag");
				}
				
				if ((bool)(jsClip["dummyInstance"]) == false)
				{
					((IDictionary)jsClip).Remove("dummyInstance");
				}

				if ((bool)(jsClip["remapAnimation"]) == false)
				{
					((IDictionary)jsClip).Remove("remapAnimation");
				}

				if ((bool)(jsClip["remapParticle"]) == false)
				{
					((IDictionary)jsClip).Remove("remapParticle");
				}
				
				if ((bool)(jsClip["forceDeparent"]) == false)
				{
					((IDictionary)jsClip).Remove("forceDeparent");
				}

				if ((bool)(jsClip["deleteImmediate"]) == false)
				{
					((IDictionary)jsClip).Remove("deleteImmediate");
				}

				if ((bool)(jsClip["audioLoop"]) == false)
				{
					((IDictionary)jsClip).Remove("audioLoop");
				}

				if ((bool)(jsClip["rampRimColor"]) == false)
				{
					((IDictionary)jsClip).Remove("rampRimColor");
				}

				if ((bool)(jsClip["initRotateAsPlayer"]) == false)
				{
					((IDictionary)jsClip).Remove("initRotateAsPlayer");
				}

				if ((bool)(jsClip["sacObjPos"]) == false)
				{
					((IDictionary)jsClip).Remove("sacObjPos");
				}

				if ((bool)(jsClip["raycastGround"]) == false)
				{
					((IDictionary)jsClip).Remove("raycastGround");
				}

				// For these four flags true is the omitted value, so an absent key stands for
				// true.
				if ((bool)(jsClip["fxOpt1"]) == true)
				{
					((IDictionary)jsClip).Remove("fxOpt1");
				}

				if ((bool)(jsClip["fxOpt2"]) == true)
				{
					((IDictionary)jsClip).Remove("fxOpt2");
				}

				if ((bool)(jsClip["fxOpt3"]) == true)
				{
					((IDictionary)jsClip).Remove("fxOpt3");
				}
				
				if ((bool)(jsClip["lookRotation"]) == true)
				{
					((IDictionary)jsClip).Remove("lookRotation");
				}
				
				// Integer fields are dropped at 0, and moveSpeed only at exactly 1.0.
				if ((int)(jsClip["timeMode"]) == 0)
				{
					((IDictionary)jsClip).Remove("timeMode");
				}

				if ((int)(jsClip["beginFrame"]) == 0)
				{
					((IDictionary)jsClip).Remove("beginFrame");
				}

				if ((int)(jsClip["endFrame"]) == 0)
				{
					((IDictionary)jsClip).Remove("endFrame");
				}
				
				if ((int)(jsClip["affectSize"]) == 0)
				{
					((IDictionary)jsClip).Remove("affectSize");
				}

				if ((int)(jsClip["deleteMethod"]) == 0)
				{
					((IDictionary)jsClip).Remove("deleteMethod");
				}

				if ((int)(jsClip["transitionMode"]) == 0)
				{
					((IDictionary)jsClip).Remove("transitionMode");
				}

				if ((int)(jsClip["rotationMode"]) == 0)
				{
					((IDictionary)jsClip).Remove("rotationMode");
				}

				if ((double)(jsClip["moveSpeed"]) == 1d)
				{
					((IDictionary)jsClip).Remove("moveSpeed");
				}

				/////////
				if (IsUVectorZero(jsClip["initRotation"]))
				{
					((IDictionary)jsClip).Remove("initRotation");	
				}

				if (IsUVectorZero(jsClip["beginPos"]))
				{
					((IDictionary)jsClip).Remove("beginPos");	
				}

				if (IsUVectorZero(jsClip["endPos"]))
				{
					((IDictionary)jsClip).Remove("endPos");	
				}
				
				//////
				if (IsUKeyArrayZero(jsClip["volume"]))
				{
					((IDictionary)jsClip).Remove("volume");
				}
				
				if (IsUKeyArrayZero(jsClip["pitch"]))
				{
					((IDictionary)jsClip).Remove("pitch");
				}
				
				if (IsUKeyArrayZero(jsClip["x"]))
				{
					((IDictionary)jsClip).Remove("x");
				}

				if (IsUKeyArrayZero(jsClip["y"]))
				{
					((IDictionary)jsClip).Remove("y");
				}

				if (IsUKeyArrayZero(jsClip["z"]))
				{
					((IDictionary)jsClip).Remove("z");
				}
				
				/////////////
				((IDictionary)jsClip).Remove("deleteImmediate");
				((IDictionary)jsClip).Remove("affectSize");
				((IDictionary)jsClip).Remove("effectOption");
				((IDictionary)jsClip).Remove("rimColor");
				((IDictionary)jsClip).Remove("rimColor1");
				((IDictionary)jsClip).Remove("rimColor2");
				((IDictionary)jsClip).Remove("rimColor3");
				((IDictionary)jsClip).Remove("rampRimColor");

				((IDictionary)jsClip).Remove("rimColorPos");
				((IDictionary)jsClip).Remove("rimColorPos1");
				((IDictionary)jsClip).Remove("rimColorPos2");
				((IDictionary)jsClip).Remove("rimColorPos3");

				((IDictionary)jsClip).Remove("rimLight");
			}
		}

		return json.ToJson();
	}

	//输出一个Json格式的字节流
	public static string UFXComposeToJson(UFXCompose input)
	{
		// Produces the same trimmed output as UFXComposeToJsonPrettyPrint.
		return UFXComposeToJsonPrettyPrint(input);
	}

	//根据传入的字节流，反序列化出UFXCompose
	public static UFXCompose JsonToUFXCompose(string input)
	{
		// LitJson maps the keys present onto a new UFXCompose; keys removed on output are simply
		// not set, so those members keep the values a new UFXCompose starts with.
		return JsonMapper.ToObject<UFXCompose>(input);
	}

	//Clone
	public static UFXComposeInternal CloneInternalData(UFXComposeInternal input)
	{
		// A null input yields a freshly constructed composition rather than null.
		UFXComposeInternal output = new UFXComposeInternal();
		if (input != null)
		{
			output.fps = input.fps;
			output.maxFrame = input.maxFrame;
			output.bloodDisplayFrame = input.bloodDisplayFrame;
			output.skillEndFrame = input.skillEndFrame;
			output.parentUFXToAttacker = input.parentUFXToAttacker;
			output.loopBeginFrame = input.loopBeginFrame;
			output.loopEndFrame = input.loopEndFrame;
			output.playerAnimPrefix = input.playerAnimPrefix;
			output.playerAnimPrefixList = input.playerAnimPrefixList;
			
			// Each clip is copied through the clip overload, which rebuilds its curves with
			// CloneCurve.
			output.clips = new UFXClipInternal[input.clips.Length];
			for (int i = 0; i < input.clips.Length; i++)
			{
				output.clips[i] = CloneInternalData(input.clips[i]);
			}
		}

		return output;
	}
	
	//转换成中间层数据
	public static UFXComposeInternal ToInteralData(UFXCompose input)
	{
		// A null input gives a default internal composition; otherwise the clips array is sized to
		// match and filled one to one.
		UFXComposeInternal output = new UFXComposeInternal();
		if (input != null)
		{
			output.fps = input.fps;
			output.maxFrame = input.maxFrame;
			output.bloodDisplayFrame = input.bloodDisplayFrame;
			output.skillEndFrame = input.skillEndFrame;
			output.parentUFXToAttacker = input.parentUFXToAttacker;
			output.loopBeginFrame = input.loopBeginFrame;
			output.loopEndFrame = input.loopEndFrame;
			output.playerAnimPrefix = input.playerAnimPrefix;
			output.playerAnimPrefixList = input.playerAnimPrefixList;
			
			output.clips = new UFXClipInternal[input.clips.Length];
			for (int i = 0; i < input.clips.Length; i++)
			{
				output.clips[i] = ToInternalData(input.clips[i]);
			}
		}

		return output;
	}
	
	//转换成输出格式
	public static UFXCompose ToOutputData(UFXComposeInternal input)
	{
		// Reverses ToInteralData; each internal clip is converted back by the clip overload of
		// ToOutputData.
		UFXCompose output = new UFXCompose();
		output.fps = input.fps;
		output.maxFrame = input.maxFrame;
		output.bloodDisplayFrame = input.bloodDisplayFrame;
		output.skillEndFrame = input.skillEndFrame;
		output.parentUFXToAttacker = input.parentUFXToAttacker;
		output.loopBeginFrame = input.loopBeginFrame;
		output.loopEndFrame = input.loopEndFrame;
		output.playerAnimPrefix = input.playerAnimPrefix;
		output.playerAnimPrefixList = input.playerAnimPrefixList;
		
		output.clips = new UFXClip[input.clips.Length];
		for (int i = 0; i < input.clips.Length; i++)
		{
			output.clips[i] = ToOutputData(input.clips[i]);
		}

		return output;
	}
	
	//Clone
	public static UFXClipInternal CloneInternalData(UFXClipInternal input)
	{
		// Copies field by field; the six curves are rebuilt with CloneCurve, so later key edits on
		// the clone leave the source curves unchanged, while other fields are assigned directly.
		UFXClipInternal output = new UFXClipInternal();
		output.title = input.title;
		output.type = input.type;
		
		output.fileName = input.fileName;
		output.path = input.path;
		output.hideFlag = input.hideFlag;
		output.damageFlag = input.damageFlag;
		output.effectOption = input.effectOption;

		output.fxOpt1 = input.fxOpt1;
		output.fxOpt2 = input.fxOpt2;
		output.fxOpt3 = input.fxOpt3;

		output.sendMsgClip = input.sendMsgClip;
		output.sendMsg = input.sendMsg;
		output.sendVal = input.sendVal;

		output.timeMode = input.timeMode;
		output.beginFrame = input.beginFrame;
		output.endFrame = input.endFrame;
		output.dummyInstance = input.dummyInstance;
		output.remapAnimation = input.remapAnimation;
		output.remapParticle = input.remapParticle;
		output.forceDeparent = input.forceDeparent;

		output.deleteMethod = input.deleteMethod;
		
		output.volume = CloneCurve(input.volume);
		output.pitch = CloneCurve(input.pitch);
		output.audioLoop = input.audioLoop;
		
		output.animClip = input.animClip;
		output.animLoop = input.animLoop;

		output.rimColor = input.rimColor;
		output.rimColor1 = input.rimColor1;
		output.rimColor2 = input.rimColor2;
		output.rimColor3 = input.rimColor3;
		output.rampRimColor = input.rampRimColor;
		output.rimColorPos = input.rimColorPos;
		output.rimColorPos1 = input.rimColorPos1;
		output.rimColorPos2 = input.rimColorPos2;
		output.rimColorPos3 = input.rimColorPos3;
		output.rimLight = CloneCurve(input.rimLight);
		
		output.initRotation = input.initRotation;
		output.initRotateAsPlayer = input.initRotateAsPlayer;
		output.rotationMode = input.rotationMode;
		output.transitionMode = input.transitionMode;
		output.sacObjPos = input.sacObjPos;
		output.beginPos = input.beginPos;
		output.endPos = input.endPos;
		
		output.x = CloneCurve(input.x);
		output.y = CloneCurve(input.y);
		output.z = CloneCurve(input.z);
		
		output.lookRotation = input.lookRotation;
		
		output.fromTarget = input.fromTarget;
		output.toTarget = input.toTarget;
		output.moveSpeed = input.moveSpeed;
		output.affectSize = input.affectSize;

		return output;
	}
	
	//转换成中间层数据
	public static UFXClipInternal ToInternalData(UFXClip input)
	{
		// Key arrays become AnimationCurves, UVectors become Vector3 or Color, and double fields
		// such as moveSpeed and the rim color positions are narrowed to float.
		UFXClipInternal output = new UFXClipInternal();
		output.title = input.title;
		output.type = input.type;
		
		output.fileName = input.fileName;
		output.path = input.path;
		output.hideFlag = input.hideFlag;
		output.damageFlag = input.damageFlag;
		output.effectOption = input.effectOption;

		output.fxOpt1 = input.fxOpt1;
		output.fxOpt2 = input.fxOpt2;
		output.fxOpt3 = input.fxOpt3;

		output.sendMsgClip = input.sendMsgClip;
		output.sendMsg = input.sendMsg;
		output.sendVal = input.sendVal;

		output.timeMode = input.timeMode;
		output.beginFrame = input.beginFrame;
		output.endFrame = input.endFrame;
		output.dummyInstance = input.dummyInstance;
		output.remapAnimation = input.remapAnimation;
		output.remapParticle = input.remapParticle;
		output.forceDeparent = input.forceDeparent;

		output.deleteMethod = input.deleteMethod;
		
		output.volume = UKeysToCurve(input.volume);
		output.pitch = UKeysToCurve(input.pitch);
		output.audioLoop = input.audioLoop;
		
		output.animClip = input.animClip;
		output.animLoop = input.animLoop;

		// UVectorToColor sets alpha to 1, so (0.2,0.4,0.6) becomes (0.2,0.4,0.6,1).
		output.rimColor = UVectorToColor(input.rimColor);
		output.rimColor1 = UVectorToColor(input.rimColor1);
		output.rimColor2 = UVectorToColor(input.rimColor2);
		output.rimColor3 = UVectorToColor(input.rimColor3);
		output.rampRimColor = input.rampRimColor;
		output.rimColorPos = (float)(input.rimColorPos);
		output.rimColorPos1 = (float)(input.rimColorPos1);
		output.rimColorPos2 = (float)(input.rimColorPos2);
		output.rimColorPos3 = (float)(input.rimColorPos3);
		output.rimLight = UKeysToCurve(input.rimLight);
		
		// A null vector becomes Vector3.zero through UVectorToVector3.
		output.initRotation = UVectorToVector3(input.initRotation);
		output.initRotateAsPlayer = input.initRotateAsPlayer;
		output.rotationMode = input.rotationMode;
		output.transitionMode = input.transitionMode;
		output.sacObjPos = input.sacObjPos;
		output.beginPos = UVectorToVector3(input.beginPos);
		output.endPos = UVectorToVector3(input.endPos);
		
		output.x = UKeysToCurve(input.x);
		output.y = UKeysToCurve(input.y);
		output.z = UKeysToCurve(input.z);
		
		output.lookRotation = input.lookRotation;
		
		output.fromTarget = input.fromTarget;
		output.toTarget = input.toTarget;
		output.moveSpeed = (float)(input.moveSpeed);
		output.affectSize = input.affectSize;

		return output;
	}
	
	//转换成输出格式
	public static UFXClip ToOutputData(UFXClipInternal input)
	{
		// Reverses ToInternalData: curves become UKey arrays, and vectors and colors become new
		// UVectors.
		UFXClip output = new UFXClip();
		output.title = input.title;
		output.type = input.type;
		
		output.fileName = input.fileName;
		output.path = input.path;
		output.hideFlag = input.hideFlag;
		output.damageFlag = input.damageFlag;
		output.effectOption = input.effectOption;

		output.fxOpt1 = input.fxOpt1;
		output.fxOpt2 = input.fxOpt2;
		output.fxOpt3 = input.fxOpt3;

		output.sendMsgClip = input.sendMsgClip;
		output.sendMsg = input.sendMsg;
		output.sendVal = input.sendVal;

		output.timeMode = input.timeMode;
		output.beginFrame = input.beginFrame;
		output.endFrame = input.endFrame;
		output.dummyInstance = input.dummyInstance;
		output.remapAnimation = input.remapAnimation;
		output.remapParticle = input.remapParticle;
		output.forceDeparent = input.forceDeparent;

		output.deleteMethod = input.deleteMethod;
		
		output.volume = CurveToUKeys(input.volume);
		output.pitch = CurveToUKeys(input.pitch);
		output.audioLoop = input.audioLoop;
		
		output.animClip = input.animClip;
		output.animLoop = input.animLoop;

		// ColorToUVector keeps only r, g and b, so a color (1,0,0,0.5) comes back through
		// UVectorToColor as (1,0,0,1).
		output.rimColor = ColorToUVector(input.rimColor);
		output.rimColor1 = ColorToUVector(input.rimColor1);
		output.rimColor2 = ColorToUVector(input.rimColor2);
		output.rimColor3 = ColorToUVector(input.rimColor3);
		output.rampRimColor = input.rampRimColor;
		output.rimColorPos = input.rimColorPos;
		output.rimColorPos1 = input.rimColorPos1;
		output.rimColorPos2 = input.rimColorPos2;
		output.rimColorPos3 = input.rimColorPos3;
		output.rimLight = CurveToUKeys(input.rimLight);
		
		output.initRotation = Vector3ToUVector(input.initRotation);
		output.initRotateAsPlayer = input.initRotateAsPlayer;
		output.rotationMode = input.rotationMode;
		output.transitionMode = input.transitionMode;
		output.sacObjPos = input.sacObjPos;
		output.beginPos = Vector3ToUVector(input.beginPos);
		output.endPos = Vector3ToUVector(input.endPos);
		
		output.x = CurveToUKeys(input.x);
		output.y = CurveToUKeys(input.y);
		output.z = CurveToUKeys(input.z);
		
		output.lookRotation = input.lookRotation;
		
		output.fromTarget = input.fromTarget;
		output.toTarget = input.toTarget;
		output.moveSpeed = input.moveSpeed;
		output.affectSize = input.affectSize;

		return output;
	}


	

	/// <summary>
	/// 数据转换,切记不要改动任何结果
	/// </summary>
	public static Keyframe UKeyToKeyframe(UKey input)
	{
		// Each double is narrowed to float, so a time stored as 0.1 returns through KeyframeToUKey
		// as the float nearest 0.1, widened back to double.
		return new Keyframe((float)input.time, (float)input.value, (float)input.inTangent, (float)input.outTangent);
	}

	public static UKey KeyframeToUKey(Keyframe input)
	{
		UKey output = new UKey();
		output.time = input.time;
		output.value = input.value;
		output.inTangent = input.inTangent;
		output.outTangent = input.outTangent;
		return output;
	}

	public static AnimationCurve UKeysToCurve(UKey[] input)
	{
		// AnimationCurve.AddKey keeps keys sorted by time and does not add a key whose time is
		// already present, so duplicate times shrink the curve.
		AnimationCurve curve = new AnimationCurve();
		for (int i = 0; i < input.Length; i++)
		{
			curve.AddKey(UKeyToKeyframe(input[i]));
		}

		return curve;
	}

	public static UKey[] CurveToUKeys(AnimationCurve input)
	{
		// The array length equals the curve's key count, so an empty curve gives an empty array,
		// which the JSON trimming drops.
		UKey[] ukeys = new UKey[input.length];
		for (int i = 0; i < input.length; i++)
		{
			ukeys[i] = KeyframeToUKey(input.keys[i]);
		}

		return ukeys;
	}

	public static UVector Vector3ToUVector(Vector3 input)
	{
		// Only the three components are copied, into a new object on each call.
		UVector output = new UVector();
		output.x = input.x;
		output.y = input.y;
		output.z = input.z;
		return output;
	}

	public static Vector3 UVectorToVector3(UVector input)
	{
		// Null maps to the zero vector rather than throwing.
		if (input == null)
		{
			return Vector3.zero;
		}

		return new Vector3((float)(input.x), (float)(input.y), (float)(input.z));
	}

	public static UVector ColorToUVector(Color input)
	{
		UVector output = new UVector();
		output.x = input.r;
		output.y = input.g;
		output.z = input.b;
		return output;
	}

	public static Color UVectorToColor(UVector input)
	{
		// The three-argument Color constructor sets alpha to 1.
		return new Color((float)(input.x), (float)(input.y), (float)(input.z));
	}

	public static AnimationCurve CloneCurve(AnimationCurve curve)
	{
		// Builds a new curve from the source keys; Keyframe is a struct, so the result shares no
		// key data with the source.
		AnimationCurve result = new AnimationCurve();
		for (int i = 0; i < curve.keys.Length; i++)
		{
			result.AddKey(curve.keys[i]);
		}

		return result;
	}
}
