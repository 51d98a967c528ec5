/// <summary>
/// Each scene follows its To member one lower, as ToLogin seven, Login eight.
/// </summary>
public enum EScene
{
	Zero,
	ToPlayLogo,
	PlayLogo,
	ToLoadData,
	LoadData,
	ToContract,
	Contract,
	ToLogin,
	Login,
	ToCreateRole,
	CreateRole,
	ToLobby,
	Lobby,
	ToGame,
	Game,
	ToMultiplayer,
	Multiplayer
}
