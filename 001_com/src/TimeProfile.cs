/*
 * Tracks a server-supplied clock. SetServerTime or a loaded save sets the time, then a coroutine
 * advances it by one second per second and writes it through ProfileManager every
 * m_SecondBeforeSaving ticks. IsDatePassed compares a date against this clock and returns false
 * until a time is known, unless the cheat flag is on.
 */
using System;
using System.IO;
using BelmeZa;
using OptimizedSerialization;
using UniExtensions;
using UnityEngine;
using System.Collections;

public class TimeProfile : MonoSingleton< TimeProfile > {

    private const string PROFILE_SAVE_NAME = "TimeProfile";

    private const int VERSION = 1;

    private const bool USER_FOLDER = true;

    private bool m_CheatRemoveDateLimitation;

    private bool m_RunTimePass = true;

    private DateTime m_ServerTime;
    
    private bool m_TimeFromServerSetted;
    
    /// <summary>
    /// Number of one-second ticks between saves; at 0 or 1 the coroutine saves on every tick.
    /// </summary>
    public int m_SecondBeforeSaving;

    private bool m_ValidServerDate;

    public TimeProfile() {
    }

    public bool IsTimeFromServerSetted { get { return m_TimeFromServerSetted; } }

    protected override void Init(){}

    private void Start() {
        ProfileManager.InstanceQuick.Register( PROFILE_SAVE_NAME, OnLoad, OnSave, OnReset, VERSION, USER_FOLDER );
        ProfileManager.InstanceQuick.LoadDataFromFile( PROFILE_SAVE_NAME, USER_FOLDER );
    }

    /// <summary>
    /// Stored versions other than 1 are ignored, leaving the clock invalid and not ticking.
    /// </summary>
    private void OnLoad( BinaryReader aReader, int aVersion ){
        switch( aVersion ) {
            default:
                break;
            case 1:
                ReadVersion1( aReader );
                break;
        }
    }

    private void ReadVersion1( BinaryReader aReader ){
        long binaryDate;
        OptzSerializer< long >.Read( aReader, out binaryDate );

        // The time is stored as UTC file time, matching ToFileTimeUtc in OnSave.
        m_ServerTime = DateTime.FromFileTimeUtc( binaryDate );
        m_ValidServerDate = true;
        // Stopping first keeps a single ticking coroutine, so the clock never advances twice per
        // second.
        StopAllCoroutines();
        StartCoroutine( TimePassCoroutine() );
    }

    private void OnSave( BinaryWriter aWriter ){
        OptzSerializer< long >.Write( aWriter, m_ServerTime.ToFileTimeUtc() );
    }

    public void SaveAll(){
        ProfileManager.InstanceQuick.SaveDataToFile( PROFILE_SAVE_NAME, USER_FOLDER );
    }

    private void OnReset(){
        m_ValidServerDate = false;
    }

    private IEnumerator TimePassCoroutine(){
        int waitingBeforeSaving = 0;
        while( m_RunTimePass ) {
            // WaitForSeconds follows Unity's scaled time, so the clock's pace depends on
            // Time.timeScale.
            yield return new WaitForSeconds( 1 );

            m_ServerTime = m_ServerTime.AddSeconds( 1 );
            waitingBeforeSaving++;
            if( waitingBeforeSaving >= m_SecondBeforeSaving ) {
                waitingBeforeSaving = 0;
                SaveAll();
            }
        }
    }

    public void SetServerTime( DateTime aDateTime ){
        m_ServerTime = aDateTime;
        m_ValidServerDate = true;
        m_TimeFromServerSetted = true;
        SaveAll();
        StopAllCoroutines();
        StartCoroutine( TimePassCoroutine() );
    }


    /// <summary>
    /// The comparison is strict: a date equal to the server time counts as not passed.
    /// </summary>
    public bool IsDatePassed( DateTime aDateToValid ){
        if( m_CheatRemoveDateLimitation ) {
            return true;
        }
        if( m_ValidServerDate ) {
            int res = m_ServerTime.CompareTo( aDateToValid );
            return res > 0;
        }
        return false;
    }

    internal void CheatRemoveDateLimitation( bool aIsActivated ){
        m_CheatRemoveDateLimitation = aIsActivated;
    }

}
