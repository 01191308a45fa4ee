using UnityEngine;

/// <summary>
/// Search enemy state_boss_book.
/// </summary>
public class SearchEnemyState_BossBook : SearchEnemyState
{
    public SearchEnemyState_BossBook()
    {
        // Transitions are those of the base default constructor; only invulnerability differs.
        invulnerable = true;
    }
}
