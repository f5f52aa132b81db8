/// <summary>
/// Base of the per-unit data that changes with the server's state (level, counts, enchants).
/// Each unit kind holds its own values.
/// </summary>
public class UnitLiquidData
{
}
