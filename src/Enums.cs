/// <summary>
/// Holds the ScreenState enum, which names each screen or menu state.
/// </summary>
public class Enums
{

    public enum ScreenState
    {
		StartScreen,
		ChooseScreen,
		GameScreen,
		ShareMenu,
		Achievements,
		MissionComplete,
		ShopMenu,
		MissionNext
    }
}
