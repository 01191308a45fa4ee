/*
 * Holds timing settings and a spawn rule for one coin wave.
 */
using UnityEngine;
//用來表示一波一波的錢幣
public class CoinWave : MonoBehaviour {
    public float waveTime;  //一波錢幣時間
    public float coinTime;  //一波裡面錢幣的間隔時間
    public CoinSpawnRule rule;
}
