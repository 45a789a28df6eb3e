/*
 * Keeps per-character progress (skin, experience, body part levels and body part interaction
 * counts) in a dictionary keyed by character name, and persists it through ProfileManager as one
 * binary record. Start registers the load, save and reset callbacks before asking ProfileManager
 * to load, so OnLoad can dispatch on the stored version. OnSave and ReadVersion1 must keep the
 * same field order. Public setters create a missing character entry on demand through
 * ValidateCharacterStats, while most getters return defaults without creating one. Every
 * experience change goes through SetCharacterXP, which raises OnCharacterExperienceChanged with
 * the character name.
 */
using System;
using System.IO;
using System.Collections.Generic;
using BelmeZa;
using OptimizedSerialization;
using UniExtensions;
using UnityEngine;


/// <summary>
/// <para>We save these data:</para>
/// <para>- Name</para>
/// <para>- Xp</para>
/// <para>- Skin</para>
/// <para>- Body part level</para>
/// </summary>
public class CharacterProfiles : BaseSavegame<CharacterProfiles> {

    private const string PROFILE_SAVE_NAME = "CharacterProfiles";

    private const int VERSION = 1;

    private const bool USER_FOLDER = true;

    /// <summary>
    /// Starts as an empty lambda, so SetCharacterXP can invoke it with no subscribers; listeners
    /// receive the name of the character whose experience changed.
    /// </summary>
    public Action<string> OnCharacterExperienceChanged = new Action<string>((a) => { });
    
    /// <summary>
    /// Keyed by character name; each value's m_CharacterName matches its key, since both
    /// ValidateCharacterStats and ReadVersion1 insert under that name.
    /// </summary>
    private Dictionary<string, CharacterStats> m_CharacterStats = new Dictionary<string, CharacterStats>();
    
    private void Start(){
        // Registration comes first so ProfileManager holds the callbacks and the current VERSION
        // when the load below runs; any load result other than OK leads to InvalidateSave for this
        // record.
        ProfileManager.InstanceQuick.Register( PROFILE_SAVE_NAME, OnLoad, OnSave, OnReset, VERSION, USER_FOLDER );
        if( ProfileManager.InstanceQuick.LoadDataFromFile( PROFILE_SAVE_NAME, USER_FOLDER ) != ELoadResult.OK ) {
            InvalidateSave( PROFILE_SAVE_NAME, USER_FOLDER );
        }
    }

    #region BaseSavegame override

    protected override void Init() {}

    private void OnReset(){
        m_CharacterStats.Clear();
    }

    /// <summary>
    /// Writes the entry count, then for each character its name, skin, experience and the two body
    /// part dictionaries. ReadVersion1 reads back exactly this order, so adding a field here needs
    /// a new VERSION and a matching reader.
    /// </summary>
    private void OnSave( BinaryWriter aWriter ){
        OptzSerializer<int>.Write( aWriter, m_CharacterStats.Count );
        foreach( var charName in m_CharacterStats.Keys ) {
            CharacterStats stats = m_CharacterStats[ charName ];
            OptzSerializer<string>.Write( aWriter, stats.m_CharacterName );
            OptzSerializer<string>.Write( aWriter, stats.m_CurrentSkin );
            OptzSerializer<int>.Write( aWriter, stats.m_CurrentXP );
            OptzSerializer<Dictionary<string, int>, string, int>.Write( aWriter, stats.m_BodypartLevel );
            OptzSerializer<Dictionary<string, int>, string, int>.Write( aWriter, stats.m_BodypartInteractionCount );
        }
    }

    public void SaveAll(){
        Save( PROFILE_SAVE_NAME, USER_FOLDER );
    }

    /// <summary>
    /// Only version 1 is understood; any other stored version is logged and the save invalidated
    /// instead of being read.
    /// </summary>
    private void OnLoad( BinaryReader aReader, int aVersion ){
        switch( aVersion ) {
            default:
                ReadInvalidVersion( aVersion );
                return;
            case 1:
                ReadVersion1( aReader );
                return;
        }
    }

    #endregion
    
    #region read version

    private void ReadVersion1( BinaryReader aReader ){
        // Clearing first means a load replaces the in-memory characters instead of merging with
        // them.
        m_CharacterStats.Clear();
        int statCount = 0;
        OptzSerializer<int>.Read( aReader, out statCount );
        for( int i = 0 ; i < statCount ; ++i ) {
            CharacterStats stats = new CharacterStats();
            OptzSerializer<string>.Read( aReader, out stats.m_CharacterName );
            OptzSerializer<string>.Read( aReader, out stats.m_CurrentSkin );
            OptzSerializer<int>.Read( aReader, out stats.m_CurrentXP );
            OptzSerializer<Dictionary<string, int>, string, int>.Read( aReader, ref stats.m_BodypartLevel );
            OptzSerializer<Dictionary<string, int>, string, int>.Read( aReader, ref stats.m_BodypartInteractionCount );
            // Entries are keyed by the stored name, so if two records carry the same name the
            // later one wins.
            m_CharacterStats[ stats.m_CharacterName ] = stats;
        }
    }

    private void ReadInvalidVersion( int aVersion ){
        Logger.Log.Error( "Invalid CharacterProfiles save. Trying to read version " + aVersion + " while current version is " + VERSION );
        InvalidateSave( PROFILE_SAVE_NAME, USER_FOLDER );
    }

    #endregion

    #region User majic methods

    public bool CharacterStatsExist( string aCharName ){
        return m_CharacterStats.ContainsKey( aCharName );
    }

    public void SetCharacterSkin( string aCharName, string aCurrentSkin ){
        ValidateCharacterStats( aCharName );
        m_CharacterStats[ aCharName ].m_CurrentSkin = aCurrentSkin;
    }

    public string GetCharacterSkin( string aCharName ){
        if( CharacterStatsExist( aCharName ) ) {
            return m_CharacterStats[ aCharName ].m_CurrentSkin;
        }
        return null;
    }

    /// <summary>
    /// A character with no entry starts at 0, so adding 50 yields 50; SetCharacterXP then creates
    /// the entry and raises the experience event.
    /// </summary>
    public void AddCharacterXP( string aCharName, int aXPToAdd ){
        int currentXP = GetCharacterXP( aCharName );
        SetCharacterXP( aCharName, currentXP + aXPToAdd );
    }

    public void SetCharacterXP( string aCharName, int aXP ){
        ValidateCharacterStats( aCharName );
        m_CharacterStats[ aCharName ].m_CurrentXP = aXP;
        // Raised on every set, even when the new value equals the old one.
        OnCharacterExperienceChanged( aCharName );
    }

    public int GetCharacterXP( string aCharName ){
        if( CharacterStatsExist( aCharName ) ) {
            return m_CharacterStats[ aCharName ].m_CurrentXP;
        }
        return 0;
    }

    public void SetCharacterBodyPartLevel( string aCharName, string aBodyPart, int aLevel ){
        ValidateCharacterStats( aCharName );
        m_CharacterStats[ aCharName ].m_BodypartLevel[ aBodyPart ] = aLevel;
    }

    /// <summary>
    /// Builds on GetCharacterBodyPartLevel's default of 1, so increasing a never-set body part by 1
    /// stores 2, not 1.
    /// </summary>
    public void IncreaseCharacterBodyPartLevel( string aCharName, string aBodyPart, int aIncreaseBy = 1 ){
        ValidateCharacterStats( aCharName );
        m_CharacterStats[ aCharName ].m_BodypartLevel[ aBodyPart ] = GetCharacterBodyPartLevel( aCharName, aBodyPart ) + aIncreaseBy;
    }

    /// <summary>
    /// Returns 1 when either the character or the body part is missing, and creates no entry.
    /// </summary>
    public int GetCharacterBodyPartLevel( string aCharName, string aBodyPart ){
        if( CharacterStatsExist( aCharName ) && m_CharacterStats[ aCharName ].m_BodypartLevel.ContainsKey( aBodyPart ) ) {
            return m_CharacterStats[ aCharName ].m_BodypartLevel[ aBodyPart ];
        }
        return 1;
    }

    public void SetCharacterBodyPartInteractionCount( string aCharName, string aBodyPart, int aCount ){
        ValidateCharacterStats( aCharName );
        ValidateBodyPartInteractionCount( m_CharacterStats[ aCharName ], aBodyPart );
        m_CharacterStats[ aCharName ].m_BodypartInteractionCount[ aBodyPart ] = aCount;
    }

    public void IncreaseCharacterBodyPartInteractionCount( string aCharName, string aBodyPart, int aIncreaseBy = 1 ){
        ValidateCharacterStats( aCharName );
        ValidateBodyPartInteractionCount( m_CharacterStats[ aCharName ], aBodyPart );
        m_CharacterStats[ aCharName ].m_BodypartInteractionCount[ aBodyPart ] += aIncreaseBy;
    }

    /// <summary>
    /// Unlike the other getters, this one creates the character entry and a zero count for the body
    /// part when they are missing, so calling it adds data that OnSave will persist.
    /// </summary>
    public int GetCharacterBodyPartInteractionCount( string aCharName, string aBodyPart ){
        ValidateCharacterStats( aCharName );
        ValidateBodyPartInteractionCount( m_CharacterStats[ aCharName ], aBodyPart );
        return m_CharacterStats[ aCharName ].m_BodypartInteractionCount[ aBodyPart ];
    }

    #endregion

    #region HELPERS

    /// <summary>
    /// Creates an empty record carrying the character's name when none exists; setters call it
    /// first so the dictionary index that follows cannot fail on a missing key.
    /// </summary>
    private void ValidateCharacterStats( string aCharName ){
        if( !CharacterStatsExist( aCharName ) ) {
            CharacterStats stats = new CharacterStats();
            stats.m_CharacterName = aCharName;
            m_CharacterStats[ aCharName ] = stats;
        }
    }

    /// <summary>
    /// Seeds the count with 0 so the += in IncreaseCharacterBodyPartInteractionCount has a value to
    /// add to.
    /// </summary>
    private void ValidateBodyPartInteractionCount( CharacterStats aCharacterStats, string aBodyPart ){
        if( !aCharacterStats.m_BodypartInteractionCount.ContainsKey( aBodyPart ) ) {
            aCharacterStats.m_BodypartInteractionCount[ aBodyPart ] = 0;
        }
    }

    #endregion

    /// <summary>
    /// Holds one character's saved values; the fields are public so the serializer can read into
    /// them with out and ref. Name and skin default to empty strings, experience to 0, and both
    /// dictionaries to empty.
    /// </summary>
    private class CharacterStats {
        public string m_CharacterName = string.Empty;
        public string m_CurrentSkin = string.Empty;
        public int m_CurrentXP;
        public Dictionary<string, int> m_BodypartLevel = new Dictionary<string, int>();
        public Dictionary<string, int> m_BodypartInteractionCount = new Dictionary<string, int>();
    }

}
