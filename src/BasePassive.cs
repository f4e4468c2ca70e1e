/*
 * Base component for passive effects. InitData stores the owner and the passive definition.
 * Subclasses override InitPassiveLevel to read that level's data and apply the bonus.
 */
using UnityEngine;

public class BasePassive : MonoBehaviour
{
    public CharacterMainController characterMainController;
    public Passive passiveStat;
    public PassiveData passiveData;

    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// Must run before InitPassiveLevel, because subclasses read both fields there.
    /// </summary>
    public virtual void InitData(CharacterMainController controller, Passive passiveStat)
    {
        characterMainController = controller;
        this.passiveStat = passiveStat;
    }

    public virtual void InitPassiveLevel(int level)
    {
    }
}
