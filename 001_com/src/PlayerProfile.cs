/*
 * Holds player-wide settings and progress: three audio volumes, an ore balance, the chosen dino,
 * reptool and two decor items, a list of census versions, a logged-in flag, finished tutorial ids
 * and two toggles. These are saved as one versioned binary record through ProfileManager. Start
 * registers the callbacks and loads; OnLoad dispatches to a reader per stored version, where
 * versions 4 to 6 each read the previous layout and append their new fields. Loading and resetting
 * both push the volumes into AudioManager. Ore changes raise OnOreQuantityChanged, and a selection
 * is stored only when Unlocks reports the item unlocked.
 */
using System;
using System.IO;
using BelmeZa;
using OptimizedSerialization;
using UniExtensions;
using UnityEngine;
using System.Collections.Generic;


public class PlayerProfile : BaseSavegame< PlayerProfile > {
    
    private const string PROFILE_SAVE_NAME = "PlayerProfile";

    /// <summary>
    /// Version 7 is the layout OnSave writes; OnLoad also accepts versions 2 to 6 for older saves,
    /// so any change to OnSave's order needs a new number and a new reader.
    /// </summary>
    private const int VERSION = 7;

    private const bool USER_FOLDER = true;
    
    /// <summary>
    /// Defaults to an empty lambda so AddOre, RemoveOre and SetOreQuantity can invoke it without
    /// checking for subscribers.
    /// </summary>
    public Action OnOreQuantityChanged = () => {};
    
    /// <summary>
    /// Starts true and turns false only when Start's first load reports FILE_NOT_FOUND; exposed
    /// through HaveSavedData.
    /// </summary>
    private bool m_HaveSavedData = true;

    private float m_MusicVolume;

    private float m_SFXVolume;

    private float m_VOVolume;
    
    private int m_OreQty;

    private string m_CurrentDinotrux = string.Empty;

    private string m_CurrentReptool = string.Empty;

    private string m_CurrentDecorLeft = string.Empty;

    private string m_CurrentDecorRight = string.Empty;

    /// <summary>
    /// One entry per template index, filled in order by SetTemplateVersion and read by
    /// GetTemplateVersion.
    /// </summary>
    private List< int > m_CensusVersion = new List< int >();
    
    private bool m_IsLogged;
    
    private List< string > m_TutorialIdDone = new List< string >();

    private bool m_AutoDStruct;

    private bool m_PushNotification;

    public PlayerProfile() {
    }

    protected override void Init() {}

    private void Start(){
        ProfileManager.InstanceQuick.Register( PROFILE_SAVE_NAME, OnLoad, OnSave, OnReset, VERSION, USER_FOLDER );
        // A missing file sets m_HaveSavedData to false before invalidating. Other results are
        // checked by a second LoadDataFromFile call in the else-if, and anything but OK there
        // invalidates without touching that flag.
        if( ProfileManager.InstanceQuick.LoadDataFromFile( PROFILE_SAVE_NAME, USER_FOLDER ) == ELoadResult.FILE_NOT_FOUND ) {
            m_HaveSavedData = false;
            InvalidateSave( PROFILE_SAVE_NAME, USER_FOLDER );
        }
        else if( ProfileManager.InstanceQuick.LoadDataFromFile( PROFILE_SAVE_NAME, USER_FOLDER ) != ELoadResult.OK ) {
            InvalidateSave( PROFILE_SAVE_NAME, USER_FOLDER );
        }
    }

    /// <summary>
    /// Unknown versions, including 1 and anything above 7, are logged and the save invalidated.
    /// </summary>
    private void OnLoad( BinaryReader aReader, int aVersion ){
        switch( aVersion ) {
            case 2:
                ReadVersion2( aReader );
                break;
            case 3:
                ReadVersion3( aReader );
                break;
            case 4:
                ReadVersion4( aReader );
                break;
            case 5:
                ReadVersion5( aReader );
                break;
            case 6:
                ReadVersion6( aReader );
                break;
            case 7:
                ReadVersion7( aReader );
                break;
            default:
                ReadInvalidVersion( aVersion );
                break;
        }
    }

    /// <summary>
    /// Reads fields in the same order OnSave writes them; the volumes are applied to AudioManager
    /// as soon as they are read, before the remaining fields.
    /// </summary>
    private void ReadVersion7( BinaryReader aReader ){
        OptzSerializer< float >.Read( aReader, out m_MusicVolume );
        OptzSerializer< float >.Read( aReader, out m_SFXVolume );
        OptzSerializer< float >.Read( aReader, out m_VOVolume );
        OptzSerializer< int >.Read( aReader, out m_OreQty );
        OptzSerializer< string >.Read( aReader, out m_CurrentDinotrux );
        OptzSerializer< string >.Read( aReader, out m_CurrentReptool );
        OptzSerializer< string >.Read( aReader, out m_CurrentDecorLeft );
        OptzSerializer< string >.Read( aReader, out m_CurrentDecorRight );

        AudioManager.Instance.SetCategoryVolume( SoundCategory.Music.ToString(), m_MusicVolume );
        AudioManager.Instance.SetCategoryVolume( SoundCategory.SFX.ToString(), m_SFXVolume );
        AudioManager.Instance.SetCategoryVolume( SoundCategory.VO.ToString(), m_VOVolume );

        // Census version
        OptzSerializer< List< int >, int >.Read( aReader, ref m_CensusVersion );

        // Autologin
        OptzSerializer< bool >.Read( aReader, out m_IsLogged );

        // Tutorial
        OptzSerializer< List< string >, string >.Read( aReader, ref m_TutorialIdDone );

        // dAccess
        OptzSerializer< bool >.Read( aReader, out m_AutoDStruct );

        // Push Notification
        OptzSerializer< bool >.Read( aReader, out m_PushNotification );
    }

    /// <summary>
    /// Version 6 is version 5 followed by the two toggles, so its reads stack on the chain 5, 4, 3.
    /// </summary>
    private void ReadVersion6( BinaryReader aReader ){
        ReadVersion5( aReader );

        // dAccess
        OptzSerializer< bool >.Read( aReader, out m_AutoDStruct );

        // Push Notification
        OptzSerializer< bool >.Read( aReader, out m_PushNotification );
    }

    /// <summary>
    /// Version 5 adds the finished tutorial list after version 4's fields.
    /// </summary>
    private void ReadVersion5( BinaryReader aReader ){
        ReadVersion4( aReader );

        // Tutorial
        OptzSerializer< List< string >, string >.Read( aReader, ref m_TutorialIdDone );
    }

    /// <summary>
    /// Version 4 adds the logged-in flag after version 3's fields.
    /// </summary>
    private void ReadVersion4( BinaryReader aReader ){
        ReadVersion3( aReader );

        // Autologin
        OptzSerializer< bool >.Read( aReader, out m_IsLogged );
    }

    /// <summary>
    /// Version 3 stored a single census number instead of a list. Here it becomes a one-element
    /// list, so GetTemplateVersion(0) returns that number and every other index returns -1.
    /// </summary>
    private void ReadVersion3( BinaryReader aReader ){
        OptzSerializer< float >.Read( aReader, out m_MusicVolume );
        OptzSerializer< float >.Read( aReader, out m_SFXVolume );
        OptzSerializer< float >.Read( aReader, out m_VOVolume );
        OptzSerializer< int >.Read( aReader, out m_OreQty );
        OptzSerializer< string >.Read( aReader, out m_CurrentDinotrux );
        OptzSerializer< string >.Read( aReader, out m_CurrentReptool );
        OptzSerializer< string >.Read( aReader, out m_CurrentDecorLeft );
        OptzSerializer< string >.Read( aReader, out m_CurrentDecorRight );

        AudioManager.Instance.SetCategoryVolume( SoundCategory.Music.ToString(), m_MusicVolume );
        AudioManager.Instance.SetCategoryVolume( SoundCategory.SFX.ToString(), m_SFXVolume );
        AudioManager.Instance.SetCategoryVolume( SoundCategory.VO.ToString(), m_VOVolume );

        int censusNumber = 0;
        OptzSerializer< int >.Read( aReader, out censusNumber );
        m_CensusVersion = new List< int >();
        m_CensusVersion.Add( censusNumber );
    }

    /// <summary>
    /// Version 2 carried only the three volumes, so ore, selections and all later fields keep their
    /// current in-memory values.
    /// </summary>
    private void ReadVersion2( BinaryReader aReader ){
        OptzSerializer< float >.Read( aReader, out m_MusicVolume );
        OptzSerializer< float >.Read( aReader, out m_SFXVolume );
        OptzSerializer< float >.Read( aReader, out m_VOVolume );

        AudioManager.Instance.SetCategoryVolume( SoundCategory.Music.ToString(), m_MusicVolume );
        AudioManager.Instance.SetCategoryVolume( SoundCategory.SFX.ToString(), m_SFXVolume );
        AudioManager.Instance.SetCategoryVolume( SoundCategory.VO.ToString(), m_VOVolume );
    }

    private void ReadInvalidVersion( int aVersion ){
        Logger.Log.Error( "Invalid PlayerProfile save. Trying to read version " + aVersion + " while current version is " + VERSION );
        InvalidateSave( PROFILE_SAVE_NAME, USER_FOLDER );
    }

    /// <summary>
    /// This order is the version 7 layout that ReadVersion7 reads; reordering or inserting a field
    /// needs a VERSION bump and a new reader.
    /// </summary>
    private void OnSave( BinaryWriter aWriter ){
        OptzSerializer< float >.Write( aWriter, m_MusicVolume );
        OptzSerializer< float >.Write( aWriter, m_SFXVolume );
        OptzSerializer< float >.Write( aWriter, m_VOVolume );
        OptzSerializer< int >.Write( aWriter, m_OreQty );
        OptzSerializer< string >.Write( aWriter, m_CurrentDinotrux );
        OptzSerializer< string >.Write( aWriter, m_CurrentReptool );
        OptzSerializer< string >.Write( aWriter, m_CurrentDecorLeft );
        OptzSerializer< string >.Write( aWriter, m_CurrentDecorRight );

        OptzSerializer< List< int >, int >.Write( aWriter, m_CensusVersion );

        OptzSerializer< bool >.Write( aWriter, m_IsLogged );

        OptzSerializer< List< string >, string >.Write( aWriter, m_TutorialIdDone );

        OptzSerializer< bool >.Write( aWriter, m_AutoDStruct );

        OptzSerializer< bool >.Write( aWriter, m_PushNotification );
    }

    public void SaveAll(){
        Save( PROFILE_SAVE_NAME, USER_FOLDER );
    }

    /// <summary>
    /// Volumes return to 1 and are pushed to AudioManager; ore goes to 0, dino and reptool to
    /// empty, and the census list to empty. The logged-in flag and the auto toggle are switched
    /// off, and push notifications on. Decor selections and the tutorial list are not changed here.
    /// </summary>
    private void OnReset(){
        m_MusicVolume = 1f;
        m_SFXVolume = 1f;
        m_VOVolume = 1f;
        m_OreQty = 0;
        m_CurrentDinotrux = string.Empty;
        m_CurrentReptool = string.Empty;

        AudioManager.Instance.SetCategoryVolume( SoundCategory.Music.ToString(), m_MusicVolume );
        AudioManager.Instance.SetCategoryVolume( SoundCategory.SFX.ToString(), m_SFXVolume );
        AudioManager.Instance.SetCategoryVolume( SoundCategory.VO.ToString(), m_VOVolume );

        m_CensusVersion = new List< int >();

        m_IsLogged = false;
        m_AutoDStruct = false;
        m_PushNotification = true;
    }


    #region Majic User methods

    public int GetCurrentOreQuantity(){
        return m_OreQty;
    }

    /// <summary>
    /// Negative amounts are ignored without an analytics report or an event; RemoveOre is the path
    /// for subtracting.
    /// </summary>
    public void AddOre( int aAddQty ){
        if (aAddQty < 0) return;

        m_OreQty += aAddQty;

        AnalyticsUtils.ReportAddOre( aAddQty );

        OnOreQuantityChanged();
    }

    public void RemoveOre( int aRemoveQty = 1 ){
        // Abs makes the argument's sign irrelevant: both 3 and -3 remove 3. No floor is applied,
        // so a balance of 2 minus 5 gives -3.
        m_OreQty -= Mathf.Abs( aRemoveQty );

        // Analytics receives the raw argument, so a call with -3 reports -3 even though 3 was
        // removed.
        AnalyticsUtils.ReportRemoveOre( aRemoveQty );

        OnOreQuantityChanged();
    }

    /// <summary>
    /// Negative totals are ignored; unlike AddOre, this path sends no analytics report.
    /// </summary>
    public void SetOreQuantity( int aTotalQty ){
        if( aTotalQty < 0 ) return;

        m_OreQty = aTotalQty;
        
        OnOreQuantityChanged();
    }

    public void SetCurrentDino( string aDino ){
        // Only an unlocked dino is stored; a locked one is logged as an error and the previous
        // selection is kept.
        if( Unlocks.Instance.IsDinoUnlocked( aDino ) ) {
            m_CurrentDinotrux = aDino;
        }
        else {
            Logger.Log.Error( "Dinotrux " + aDino + " is currently locked. Cannot set as current dino." );
        }
    }

    public string GetCurrentDino(){
        return m_CurrentDinotrux;
    }

    public void SetCurrentReptool( string aReptool ){
        if( Unlocks.Instance.IsReptoolUnlocked( aReptool ) ) {
            m_CurrentReptool = aReptool;
        }
        else {
            Logger.Log.Warn( "Retool " + aReptool + " is currently locked. Cannot set as current reptool." );
        }
    }

    public string GetCurrentReptool(){
        return m_CurrentReptool;
    }

    public void SetCurrentDecorLeft( string aDecor ){
        // Decor on both sides is checked with IsPropUnlocked; a locked prop only logs a warning
        // and keeps the previous value.
        if( Unlocks.Instance.IsPropUnlocked( aDecor ) ) {
            m_CurrentDecorLeft = aDecor;
        }
        else {
            Logger.Log.Warn( "DecorLeft " + aDecor + " is currently locked. Cannot set as current Decor Left." );
        }
    }

    public string GetCurrentDecorLeft(){
        return m_CurrentDecorLeft;
    }

    public void SetCurrentDecorRight( string aDecor ){
        if( Unlocks.Instance.IsPropUnlocked( aDecor ) ) {
            m_CurrentDecorRight = aDecor;
        }
        else {
            Logger.Log.Warn( "Decor Right " + aDecor + " is currently locked. Cannot set as current Decor Right." );
        }
    }

    public string GetCurrentDecorRight(){
        return m_CurrentDecorRight;
    }

    /// <summary>
    /// An index at or beyond the list end appends instead of writing at that index, so
    /// SetTemplateVersion(5, v) on a 2-element list stores v at index 2.
    /// </summary>
    public void SetTemplateVersion( int aTemplateIndex, int aVersion ){
        if( aTemplateIndex >= m_CensusVersion.Count ) {
            m_CensusVersion.Add( aVersion );
        }
        else {
            m_CensusVersion[ aTemplateIndex ] = aVersion;
        }
    }

    /// <summary>
    /// Returns -1 for any index at or past the end of the list.
    /// </summary>
    public int GetTemplateVersion( int aTemplateIndex ){
        if( aTemplateIndex < m_CensusVersion.Count ) {
            return m_CensusVersion[ aTemplateIndex ];
        }
        else {
            return -1;
        }
    }

    // ########################### Audio methods

    public void SetMusicVolume( float aVolume ){
        // Applied to AudioManager immediately, but persisted only on the next save.
        AudioManager.Instance.SetCategoryVolume( SoundCategory.Music.ToString(), aVolume );
        m_MusicVolume = aVolume;
    }

    public void SetSFXVolume( float aVolume ){
        AudioManager.Instance.SetCategoryVolume( SoundCategory.SFX.ToString(), aVolume );
        m_SFXVolume = aVolume;
    }

    public void SetVOVolume( float aVolume ){
        AudioManager.Instance.SetCategoryVolume( SoundCategory.VO.ToString(), aVolume );
        m_VOVolume = aVolume;
    }

    public float GetMusicVolume(){
        return m_MusicVolume;
    }

    public float GetSFXVolume(){
        return m_SFXVolume;
    }

    public float GetVOVolume(){
        return m_VOVolume;
    }

    /// <summary>
    /// False only when Start found no save file.
    /// </summary>
    public bool HaveSavedData {get {return m_HaveSavedData;}}

    // ########################### Autologin methods

    public void SetIsLogged( bool aIsLogged ){
        m_IsLogged = aIsLogged;
    }

    public bool GetIsLogged(){
        return m_IsLogged;
    }


    // ########################### Tutorial methods

    public void AddTutorialDone( string aTutorialId ){
        // Duplicate ids are skipped, and only a new id triggers an immediate SaveAll, so tutorial
        // progress is written without a separate save call.
        if( !m_TutorialIdDone.Contains( aTutorialId ) ) {
            m_TutorialIdDone.Add( aTutorialId );
            SaveAll();
        }
    }

    public bool IsTutorialDone( string aTutorialId ){
        return m_TutorialIdDone.Contains( aTutorialId );
    }

    /// <summary>
    /// Clears the list and writes it to disk at once.
    /// </summary>
    public void ResetTutorialDone(){
        m_TutorialIdDone.Clear();
        SaveAll();
    } 

    // ########################### dAccess methods

    public bool GetAutoDStruct(){
        return m_AutoDStruct;
    }

    public void SetAutoDStruct( bool aIsEnabled ){
        m_AutoDStruct = aIsEnabled;
    }


    // ########################### PushNotification methods
    public bool GetNotification(){
        return m_PushNotification;
    }

    /// <summary>
    /// Besides storing the flag, this registers or unregisters with PushNotificationsManager right
    /// away; the flag itself is persisted only on the next save.
    /// </summary>
    public void SetNotification( bool aIsEnabled ){
        m_PushNotification = aIsEnabled;
        if( aIsEnabled ) {
            PushNotificationsManager.Instance.RegisterNotification();
        }
        else {
            PushNotificationsManager.Instance.UnregisterNotification();
        }
    }
    #endregion

}
