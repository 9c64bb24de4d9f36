/*
 * Keeps the game's shared state: a static Status, the player and a recipe book. Each scene load
 * records its name in Status and can restore the player's saved position.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : Singleton<GameManager>
{
    public static GameStatus Status = new GameStatus();

    public GameObject Player;
    public RecipeBook RecipeBook = new RecipeBook();
    public bool LoadPositionFromStatus;

    protected override void Awake()
    {
        base.Awake();
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public void InitRandom(int seed)
    {
        Random.InitState(seed);
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Status.SceneName = scene.name;
        if (LoadPositionFromStatus)
        {
            Player.transform.position = Status.PlayerLocation.ToVector3();
            // Cleared so that only the next scene load moves the player.
            LoadPositionFromStatus = false;
        }
    }
}
