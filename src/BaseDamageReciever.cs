using UnityEngine;

/// <summary>
/// Anything that takes damage: keeps its health, dies at zero and can be healed and reset.
/// </summary>
public class BaseDamageReciever : BaseGameObject
{
    public float Health;
    public bool IsDead;
    public GameObject HitEffect;

    protected float _startHealth;

    public virtual void Awake()
    {
        _startHealth = Health;
    }

    public virtual void RecieveDamage(float damage)
    {
        if (IsDead)
        {
            return;
        }

        Health -= damage;
        if (Health <= 0)
        {
            Die();
        }
    }

    public virtual void Die()
    {
        IsDead = true;
    }

    public virtual void Reset()
    {
        IsDead = false;
        Health = _startHealth;
    }

    /// <summary>
    /// Heals up to the start health; the dead are not healed.
    /// </summary>
    public void Heal(int health)
    {
        if (IsDead)
        {
            return;
        }

        Health += health;
        if (Health > _startHealth)
        {
            Health = _startHealth;
        }
    }
}
