/// <summary>
/// Empty type whose assembly the click step's toolbox icon lookup searches.
/// </summary>
internal class resfinder {
}
