/// <summary>
/// Kinds of power-up; Scenes gives its pickups MAGNET or BOOST.
/// </summary>
public enum PowerUpType { MAGNET, BOOST, INVISIBLE }
