/*
 * Holds references and settings for the coin multiplier HUD; it defines no behaviour.
 */
using UnityEngine;

public class HUD_Coin : MonoBehaviour 
{
    public UILabel inGameCoinMulti;
    public UISprite spriteCoin;
    public UISprite[] spriteCoin_Progress;
    public float progressFullSize = 33f;
    private int currentMultiValue = 1;
}
