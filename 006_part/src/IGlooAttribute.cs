using System;

/// <summary>
/// Attribute to specify that the class is loaded within a IGloo project.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class IGlooAttribute : Attribute 
{}
