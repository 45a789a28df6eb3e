using UnityEngine;
using System;
using System.Collections.Generic;
using BelmeZa;
using com.garrarel.dinotrux.character;
using com.garrarel.dinotrux.config.bodypart;
using com.garrarel.dinotrux.decor;
using com.garrarel.dinotrux.spawnable.rock;
using com.garrarel.dinotrux.spawnable.ore;
using com.garrarel.dinotrux.spawnable.fx;

/// <summary>
/// This class is used to declare all the resources.
/// </summary>
public class ResourcesPaths
{	
	public const string	SERVER_CONNECTION_PATH						= "Configs";
	public const string	SERVER_CONNECTION_NAME						= "ServerConnections";
	public const string	IN_APP_PURCHASE_DEBUG_CONTENT_PATH			= "Configs";
	public const string	IN_APP_PURCHASE_DEBUG_CONTENT_NAME			= "InAppPurchaseDebugSO";
	/// <summary>
	/// Full project paths starting at Assets, unlike the folder and name pairs above.
	/// </summary>
	public const string BUILD_CONFIG_FULL_PATH						= "Assets/Editor/AssetBundle/BuildConfig.asset";
	public const string VO_EDITOR_FOLDER							= "Assets/Art/Sound/VO/";
	public const string CHARACTER_LEVEL_CONFIG_PATH					= "Configs/TemplateTemp";
	public const string CHARACTER_LEVEL_CONFIG_NAME					= "CharacterLevelConfigSO";
	public const string PART_GLOW_CONFIG_PATH						= "Configs";
	public const string PART_GLOW_CONFIG_NAME						= "PartGlowConfigSO";
	public const string EMOTE_CONFIG_PATH							= "Configs/TemplateTemp";
	public const string EMOTE_CONFIG_NAME							= "EmoteConfigSO";
	public const string BEHAVIOR_CONFIG_PATH						= "Configs/TemplateTemp";
	public const string BEHAVIOR_CONFIG_NAME						= "TBehaviorConfigSO";
	public const string BEHAVIOR_TREE_FILE_PATH						= "AI/BT";
	
	// character root folders
	public const string DINOTRUX_FOLDER		= "Dinotrux";
	public const string REPTOOLS_FOLDER		= "Reptools";
	public const string RIVALS_FOLDER		= "Rivals";
	
	
	
	/// <summary>
	/// Path to character mesh RData
	/// - argument[0]: Character type folder (Dinotrux, Reptools and Rivals)
	/// - argument[1]: Character name
	/// </summary>
	public const string CHARACTER_MESH_PATH			= "Character/{0}/{1}/DataMesh";
	/// <summary>
	/// Path to character data info RData
	/// - argument[0]: Character type folder (Dinotrux, Reptools and Rivals)
	/// - argument[1]: Character name
	/// - argument[2]: Actor name
	/// </summary>
	public const string CHARACTER_DATA_INFO_PATH	= "Character/{0}/{1}/Skins/{2}";
	
	/// <summary>
	/// Path to character body part icon RData
	/// - argument[0]: Character type folder (Dinotrux, Reptools and Rivals)
	/// - argument[1]: Character name
	/// - argument[2]: Body part icon name
	/// </summary>
	public const string CHARACTER_BODY_PART_ICON_PATH	= "Character/{0}/{1}/Materials/Default/BodyParts/{2}";
	
	/// <summary>
	/// Path to decor mesh RData
	/// - argument[0]: Decor folder (Animation, Collider, Container, Destructible, LiquidPool, RockAnimation)
	/// - argument[1]: Decor name
	/// </summary>
	public const string DECOR_MESH_PATH				= "Decor/{0}/{1}/DataMesh";
	/// <summary>
	/// Path to decor texture RData
	/// - argument[0]: Decor folder (Animation, Collider, Container, Destructible, LiquidPool, RockAnimation)
	/// - argument[1]: Decor name
	/// </summary>
	public const string DECOR_TEXTURE_PATH			= "Decor/{0}/{1}/Skins/Default";
	
	/// <summary>
	/// Path to rock RData
	/// - argument[0]: Rock name
	/// </summary>
	public const string ROCK_INFO_PATH				= "Character/Rocks/{0}";
	
	/// <summary>
	/// Path to rock FX RData
	/// - argument[0]: Rock name
	/// </summary>
	public const string ROCK_FX_INFO_PATH			= "FX/Rock/{0}";
	
	/// <summary>
	/// Path to FX RData
	/// - argument[0]: FX name
	/// </summary>
	public const string FX_INFO_PATH				= "FX/{0}";
	
	/// <summary>
	/// Path to ore RData
	/// - argument[0]: Ore name
	/// </summary>
	public const string ORE_INFO_PATH				= "Character/Ore/{0}";
	
	
	
	/// <summary>
	/// Gets character mesh RData
	/// </summary>
	/// <param name="aTypeItem">Item type</param>
	/// <param name="aActor">Character actor</param>
	/// <returns>RData</returns>
	public static RData GetCharacterMeshRdata(ETypeItem aTypeItem, TActor aActor)
	{
		string typeFolder = CreateCharacterTypeFolderString(aTypeItem);
		return CreateRdataFromPath(CreateCharacterMeshPath(typeFolder, aActor), typeof(GameObject));	
	}
	
	/// <summary>
	/// Gets character data info RData
	/// </summary>
	/// <param name="aTypeItem">Item type</param>
	/// <param name="aActor">Character actor</param>
	/// <returns>RData</returns>	
	public static RData GetCharacterDataInfoRdata(ETypeItem aTypeItem, TActor aActor)
	{
		string typeFolder = CreateCharacterTypeFolderString(aTypeItem);
		return CreateRdataFromPath(CreateCharacterDataInfoPath(typeFolder, aActor), typeof(ActorDataInfo));	
	}
	
	/// <summary>
	/// Gets character body part icon RData
	/// </summary>
	/// <param name="aTypeItem">Item type</param>
	/// <param name="aCharacterName">Character name</param>
	/// <param name="aBodyPartType">Body part type</param>
	/// <returns>RData</returns>
	public static RData GetCharacterBodyPartIconRdata(ETypeItem aTypeItem, string aCharacterName, EBodyPartType aBodyPartType)
	{
		string typeFolder = CreateCharacterTypeFolderString(aTypeItem);
		return CreateRdataFromPath(CreateCharacterBodyPartIconPath(typeFolder, aCharacterName, aBodyPartType), typeof(Texture2D));	
	}
	
	/// <summary>
	/// Creates the character mesh path
	/// </summary>
	/// <param name="aTypeFolder">Folder that contains character</param>
	/// <param name="aActor">Character actor</param>
	/// <returns>Character mesh path</returns>
	private static string CreateCharacterMeshPath(string aTypeFolder, TActor aActor)
	{
		return string.Format(
			CHARACTER_MESH_PATH,
			aTypeFolder,
			aActor.modelName
		) ;
	}
	
	/// <summary>
	/// Creates the character data info path
	/// </summary>
	/// <param name="aTypeFolder">Folder that contains character</param>
	/// <param name="aActor">Character actor</param>
	/// <returns>Character data info path</returns>
	private static string CreateCharacterDataInfoPath(string aTypeFolder, TActor aActor)
	{
		// The folder comes from modelName and the file from Name, so actors sharing a modelName
		// share one folder and differ only by skin file.
		return string.Format(
			CHARACTER_DATA_INFO_PATH,
			aTypeFolder,
			aActor.modelName,
			aActor.Name
		) ;
	}
	
	/// <summary>
	/// Creates the character body part icon path
	/// </summary>
	/// <param name="aTypeFolder">Folder that contains character</param>
	/// <param name="aCharacterName">Character name</param>
	/// <param name="aBodyPartType">Body part type</param>
	/// <returns>Character body part icon path</returns>
	private static string CreateCharacterBodyPartIconPath(string aTypeFolder, string aCharacterName, EBodyPartType aBodyPartType)
	{
		// The file name comes from the body part config's iconPath, not from the enum name.
		BodyPartConfigInfo info = TBodyPartConfigHelper.GetInfoByType(aBodyPartType);
		return string.Format(
			CHARACTER_BODY_PART_ICON_PATH,
			aTypeFolder,
			aCharacterName,
			info.iconPath
		) ;
	}

	/// <summary>
	/// Create the character Type Folder string
	/// </summary>
	/// <param name="aTypeItem">Item type represented in TypeItem</param>
	/// <returns>character type folder as string</returns>
	private static string CreateCharacterTypeFolderString(ETypeItem aTypeItem)
	{
		switch (aTypeItem)
		{
		case ETypeItem.DINOTRUX:
			return DINOTRUX_FOLDER;
		case ETypeItem.REPTOOL:
			return REPTOOLS_FOLDER;
			
		case ETypeItem.RIVAL:
			return RIVALS_FOLDER;
		}
		
		// Any other item type gives an empty folder, so the path becomes e.g.
		// "Character//Ty/DataMesh". CreateRdataFromPath keeps that double slash in the folder
		// part.
		return string.Empty;
	}
		
	/// <summary>
	/// Gets decor mesh RData
	/// </summary>
	/// <param name="aDecor">Decor</param>
	/// <returns>RData</returns>
	public static RData GetDecorMeshRdata(TDecor aDecor)
	{
		string path = CreateDecorMeshPath(aDecor);
		if (string.IsNullOrEmpty(path))
		{
			return null;
		}
		return CreateRdataFromPath(path, typeof(GameObject));	
	}
	
	/// <summary>
	/// Gets decor texture RData
	/// </summary>
	/// <param name="aDecor">Decor</param>
	/// <returns>RData</returns>
	public static RData GetDecorTextureRdata(TDecor aDecor)
	{
		string path = CreateDecorTexturePath(aDecor);
		if (string.IsNullOrEmpty(path))
		{
			return null;
		}
		
		Type type = typeof(DecorDataInfoBase);
		// Destructible decor, subclasses included, loads the more specific data info type;
		// everything else uses the base type.
		if (aDecor is TDecorDestructible)
		{
			type = typeof(DecorDataInfoDestructible);
		}
		return CreateRdataFromPath(path, type);	
	}
		
	/// <summary>
	/// Creates the decor mesh path
	/// </summary>
	/// <param name="aDecor">Decor</param>
	/// <returns>Decor mesh path</returns>
	private static string CreateDecorMeshPath(TDecor aDecor)
	{
		// GetDecorType returns Unknown for null, so calling it before the null check does not
		// throw.
		EDecorType decorType = GetDecorType(aDecor);
		// A null decor yields an empty path, which GetDecorMeshRdata turns into a null RData.
		if (aDecor == null)
		{
			return string.Empty;
		}
		
		// An Unknown type is not rejected; it becomes the folder name, e.g.
		// "Decor/Unknown/Rock01/DataMesh".
		return string.Format(
			DECOR_MESH_PATH,
			decorType.ToString(),
			aDecor.Name
		) ;
	}
	
	/// <summary>
	/// Creates the decor texture path
	/// </summary>
	/// <param name="aDecor">Decor</param>
	/// <returns>Decor texture path</returns>
	private static string CreateDecorTexturePath(TDecor aDecor)
	{
		EDecorType decorType = GetDecorType(aDecor);
		
		// Same null rule as the mesh path; GetDecorTextureRdata returns null for it.
		if (aDecor == null)
		{
			return string.Empty;
		}
		
		return string.Format(
			DECOR_TEXTURE_PATH,
			decorType.ToString(),
			aDecor.Name
		) ;
	}

	/// <summary>
	/// Gets the decor type
	/// </summary>
	/// <param name="aDecor">Decor</param>
	/// <returns>Decor type</returns>
	public static EDecorType GetDecorType(TDecor aDecor)
	{
		if (aDecor == null)
		{
			return EDecorType.Unknown;
		}
		
		// Matches exact runtime types, so a subclass of any listed decor type returns Unknown. The
		// is check in GetDecorTextureRdata, by contrast, also matches subclasses of
		// TDecorDestructible.
		Type type = aDecor.GetType();
		if (type == typeof(TDecorCollider))
		{
			return EDecorType.Collider;
		}
		if (type == typeof(TDecorContainer))
		{
			return EDecorType.Container;
		}
		if (type == typeof(TDecorDestructible))
		{
			return EDecorType.Destructible;
		}
		if (type == typeof(TDecorAnimation))
		{
			return EDecorType.Animation;
		}
		if (type == typeof(TDecorRockAnimation))
		{
			return EDecorType.RockAnimation;
		}
		if (type == typeof(TDecorLiquidPool))
		{
			return EDecorType.LiquidPool;
		}
		
		return EDecorType.Unknown;
	}
	
	
	public static RData GetRockRdata(TSpawnableRock aRock)
	{
		// Rocks and ore resolve under Character/, their effects under FX/; each loads as a
		// GameObject.
		string path = string.Format(ROCK_INFO_PATH, aRock.inGameObjectName);
		return CreateRdataFromPath(path, typeof(GameObject));
	}	
	
	public static RData GetOreRdata(TSpawnableOre aOre)
	{
		string path = string.Format(ORE_INFO_PATH, aOre.inGameObjectName);
		return CreateRdataFromPath(path, typeof(GameObject));
	}	
	
	public static RData GetRockFXRdata(TSpawnableRockFx aRockFx)
	{
		string path = string.Format(ROCK_FX_INFO_PATH, aRockFx.inGameObjectName);
		return CreateRdataFromPath(path, typeof(GameObject));
	}
	
	public static RData GetFXRdata(TSpawnableFx aFx)
	{
		// No separator is inserted, so a non-empty subFolder must end with a slash, e.g. "Fire/"
		// plus "Spark" gives "FX/Fire/Spark".
		string path = string.Format(FX_INFO_PATH, aFx.subFolder + aFx.inGameObjectName);
		return CreateRdataFromPath(path, typeof(GameObject));
	}
	
	/// <summary>
	/// Splits a full path into folder and last segment. Example: "Character/Dinotrux/Ty/DataMesh"
	/// gives folder "Character/Dinotrux/Ty" and name "DataMesh". The path needs a slash before its
	/// last segment: with none, the Remove start is -1 and String.Remove throws. An empty path
	/// fails on the index.
	/// </summary>
	public static RData CreateRdataFromPath(string a_Path, Type a_Type)
	{
		string [] splitPath = a_Path.Split(new string [] {"/" }, StringSplitOptions.RemoveEmptyEntries);
		string modelName = splitPath[splitPath.Length - 1];
		// Drops the name plus the one slash in front of it.
		string modelPath = a_Path.Remove(a_Path.Length - modelName.Length-1);
		return new RData(modelPath, modelName, a_Type);	
	}
	
	public static SoundBankInfo SoundBankInfoFromSoundBank(SoundBank aSoundBank)
	{
		// Category is the name of the enum stored in the map entry; both fields come from the same
		// lookup.
		return new SoundBankInfo {
			m_Category = ESoundBankMap.GetValue(aSoundBank).m_Enum.ToString(),
			m_RData = ESoundBankMap.GetValue(aSoundBank).m_RData,
		};
	}
	
}
