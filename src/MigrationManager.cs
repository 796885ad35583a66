/// <summary>
/// Brings an older profile up to the current save version. No version so far changes the data:
/// fields an older save lacks keep the defaults of a new PlayerData.
/// </summary>
public static class MigrationManager
{
	public const int migrationVersion = 2;

	public static PlayerData RunMigrations(PlayerData player)
	{
		if (player.migrationVersion < migrationVersion)
		{
			player.migrationVersion = migrationVersion;
		}

		return player;
	}
}
