namespace allalor.common.stat
{
  /// <summary>
  /// How a stat bonus applies to its base value: multiplied, added, or set in its place. Numbered
  /// as the stat data stores it (the game's EStatApplierType: multiplier 0, additive 1, override 2).
  /// </summary>
  public enum EStatApplier
  {
    ALLALOR_STAT_MULTIPLE,
    ALLALOR_STAT_ADD,
    ALLALOR_STAT_SET,
  }
}
