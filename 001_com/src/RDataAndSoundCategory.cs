/*
 * Binds the generic RDataAndEnum to SoundCategory as a concrete serializable class.
 */
using BelmeZa;
using System;

[Serializable]
public class RDataAndSoundCategory : RDataAndEnum< SoundCategory >
{
}
