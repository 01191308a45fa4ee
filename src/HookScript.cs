/*
 * Moves a hook projectile fired by an enemy, draws a line from the enemy's launch point to it, and
 * reports whether it caught the player. Initialize must run first: it sets the launcher and
 * velocity and creates the line, which later launches reuse. OnTriggerEnter stops the hook and
 * calls OnHooked or OnHookedNull on the launcher. Update keeps the line and facing in step and
 * ends the hook when the launcher dies or leaves its hook states.
 */
using UnityEngine;

public class HookScript : MonoBehaviour
{
    public GameObject HookLine;

    private BaseEnemy _launcher;
    private Rigidbody _rigidbody;

    private GameObject _hookLine;
    private LineRenderer _hookLineRender;

    private void OnDisable()
    {
        if (_hookLine != null)
        {
            _hookLine.SetActive(false);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Contacts are ignored while the launcher is hooked or its hook is paused.
        if (_launcher.IsHooked || _launcher.IsHookPaused)
        {
            return;
        }
        if (other.gameObject.layer == (int)GameLayer.player)
        {
            Pause();
            // If the player is already hooked, this hook reports a miss.
            if (GameService.FangScript.Hooked)
            {
                _launcher.OnHookedNull();
                Debug.LogWarning("_________Hook[m]---->>" + _launcher.name);
            }
            else
            {
                var fang = other.GetComponent<Fang>();
                // A stuck player, the boss-feeding animation, or a paused launcher also make this
                // a miss.
                if (fang.playerState != Fang.PlayerState.STUCK && !fang.IsPlayFeedBoss && !_launcher.IsPause) {
                    _launcher.OnHooked();
                    Debug.Log("_________Hook[y]---->>" + _launcher.name);
                }
                else {
                    _launcher.OnHookedNull();
                }
            }
        }
        else if (other.gameObject.layer == (int)GameLayer.ground || other.gameObject.layer == (int)GameLayer.wall)
        {
            Pause();
            _launcher.OnHookedNull();
        }
    }

    public void Initialize(BaseEnemy launcher, Vector3 speed)
    {
        _launcher = launcher;
        _rigidbody = GetComponent<Rigidbody>();
        _rigidbody.WakeUp();
        _rigidbody.velocity = speed;

        // The line object is created on the first launch and reused afterwards; OnDisable hides
        // it.
        if (_hookLine == null)
        {
            _hookLine = (GameObject)Instantiate(HookLine, Vector3.zero, Quaternion.identity);
        }
        _hookLineRender = _hookLine.GetComponent<LineRenderer>();
        _hookLineRender.SetPosition(0, _launcher.HookLaunchPosition);
        _hookLineRender.SetPosition(1, transform.position);
        _hookLine.SetActive(true);
        gameObject.SetActive(true);
    }

    private void Pause()
    {
        _rigidbody.velocity = Vector3.zero;
        _rigidbody.Sleep();
    }

    // Update is called once per frame
    private void Update()
    {
        if (_hookLine.activeSelf)
        {
            _hookLineRender.SetPosition(0, _launcher.HookLaunchPosition);
            _hookLineRender.SetPosition(1, transform.position);
            // Turns the hook so its local back axis points along the line from the launch point to
            // the hook.
            transform.rotation = Quaternion.FromToRotation(Vector3.back, transform.position - _launcher.HookLaunchPosition);
        }
        if (!_launcher.IsAlive())
        {
            _launcher.EndHook();
        }
        var fishman = _launcher as Fishman;
        if (fishman != null)
        {
            Vector3 vec = transform.position - _launcher.transform.position;
            // A Fishman hook that is SpotDistance or farther from the launcher counts as a miss.
            if (vec.magnitude >= fishman.SpotDistance){
                _launcher.OnHookedNull();
            }
        }

        // Any launcher state other than HOOKFANG or HOOKFANGEND ends the hook.
        if (_launcher.FSM.CurrentStateID != StateID.HOOKFANG && _launcher.FSM.CurrentStateID != StateID.HOOKFANGEND)
        {
            _launcher.EndHook();
        }    
    }
}
