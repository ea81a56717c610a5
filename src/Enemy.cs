/*
 * Enemy that drifts left each frame and, while alive, periodically adds camera juice. MonsterPool
 * creates it and calls Initialize once, which caches the palette swapper, animator, its own
 * renderer and the player found by name. OnSpawned then orders its sprite against the player and
 * activates it. Die plays a random death clip, counts the kill and either starts the Dead
 * animation or recycles at once through Remove. Remove clears the Dead flag and hands the enemy
 * back to the pool, whose Reset deactivates it.
 */
using System;
using PrireLio;
using UnityEngine;

public class Enemy : BaseInteractable
{
    public float Speed;

    public AudioClip[] deathClips;
    public AudioSource enemyAudio;

    public float JuiceToAddOnDeath;
    public float JuiceReloadTime;

    private bool _dieing;

    private static System.Random _rand;

    private float _currentJuiceTime;

    private PaletteSwapConfigurator _paletteSwapper;
    private MonsterPool _owningPool;

    private Animator _animator;

    private Transform _playerTransform;
    private SpriteRenderer _playerSpriteRenderer;
    private SpriteRenderer _selfRenderer;

    public void Initialize(MonsterPool owner)
    {
        _paletteSwapper = GetComponent<PaletteSwapConfigurator>();
        _paletteSwapper.ApplyPalette();
        _owningPool = owner;
        _animator = gameObject.GetComponent<Animator>();
        // Requires an active object with exactly this name; GameObject.Find returns null otherwise
        // and reading its transform throws.
        _playerTransform = GameObject.Find("Subject8").transform;
        _playerSpriteRenderer = _playerTransform.GetComponent<SpriteRenderer>();
        _selfRenderer = GetComponent<SpriteRenderer>();

        // The generator is static, so each Initialize replaces the single one shared by all
        // enemies.
        _rand = new System.Random();
    }

    void Start()
    {
        if (_dieing)
            Debug.Log("Spawned a monster that was already dying");
        
        _dieing = false;
    }

    public void Reset()
    {
        gameObject.SetActive(false);
        _dieing = false;
        _currentJuiceTime = 0;
    }

    public void OnSpawned()
    {
        if (_dieing)
            Debug.Log("Spawned a monster that was already dying");

        _dieing = false;
        
        int playerSortingOrder = _playerSpriteRenderer.sortingOrder;
        float playerY = _playerTransform.position.y;
        
        // Enemies above the player draw behind it and the rest draw in front. With the player at
        // sorting order 10, a higher enemy gets 8 and a lower one gets 12.
        if (transform.position.y > playerY)
            _selfRenderer.sortingOrder = playerSortingOrder - 2;
        else
            _selfRenderer.sortingOrder = playerSortingOrder + 2;
        
        gameObject.SetActive(true);
    }

    void Update()
    {
        transform.position += Vector3.left * Speed * Time.deltaTime;

        _currentJuiceTime += Time.deltaTime;
        // Juice is added every JuiceReloadTime seconds of life, not on death; the timer keeps
        // running while dying, but nothing is added then.
        if (!_dieing && _currentJuiceTime >= JuiceReloadTime)
        {
            _currentJuiceTime = 0;
            CameraJuicer.Instance.AddJuice(JuiceToAddOnDeath, false);
        }
    }

    public virtual void Die(bool triggerFlare = true)
    {
        // Guards against a second death, so the sound, flare and kill count happen once until
        // Reset, Start or OnSpawned clears the flag.
        if (_dieing)
            return;

        _dieing = true;
        if (triggerFlare && DeathListener.Instance != null)
            DeathListener.Instance.AddDeath();

        Speed = 0;

        if (enemyAudio != null && deathClips.Length > 0 && !enemyAudio.isPlaying && _rand != null && Settings.Instance != null)
        {
            var soundIndex = _rand.Next(deathClips.Length);
            enemyAudio.clip = deathClips[soundIndex];
            enemyAudio.mute = Settings.Instance.SFXMuted;
            enemyAudio.Play();
        }

        // Without an Animator the enemy is recycled immediately; with one it stays until something
        // calls Remove.
        if (_animator != null)
        {
            _animator.SetBool("Dead", true);
        }
        else
        {
            Remove();
        }

        if (GameManager.Instance != null)
            GameManager.Instance.IncrementKills();
    }

    public virtual void Remove()
    {
        if (_animator != null)
        {
            _animator.SetBool("Dead", false);
        }

        if (_owningPool != null)
            _owningPool.ReturnEnemy(this);
    }
}
