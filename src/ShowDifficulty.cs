/*
 * Draws the game status difficulty as text in a fixed screen box on every GUI pass.
 */
using UnityEngine;

public class ShowDifficulty : MonoBehaviour
{
    [SerializeField]
    private GameStatus status;
    void OnGUI()
    {
        GUI.Box(new Rect(160, 40, 100, 20), status.Difficulty.ToString());
    }
}
