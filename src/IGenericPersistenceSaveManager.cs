/// <summary>
/// Saves, loads or reads a numbered slot; Save and Load report success.
/// </summary>
public interface IGenericPersistenceSaveManager
{
    GameStatus GetSlot(int slot);
    bool Load(int slot);
    bool Save(int slot);
}
