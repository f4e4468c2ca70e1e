/*
 * Short-lived heal area spawned by HealBomb. SetData resets the healed list, stores the shooter
 * and skill data, starts a half-second lifetime and picks the layer from the shooter's layer.
 * Until Update despawns it, each character health controller touching the trigger gets one
 * RegenEffect.
 */
using System.Collections.Generic;
using UnityEngine;

public class HealBombExploision : MonoBehaviour {

    public RegenEffect regenEffectPrefab;
    private CharacterMainController shootController;
    public SkillData skillData;
    private float timeOutEffect;

    private List<CharacterHealthController> listCharacterHealth = new List<CharacterHealthController>();

    public void SetData(CharacterMainController shootController, SkillData skillData)
    {
        // The pooled instance is reused, so clearing first lets characters healed by an earlier
        // explosion be healed again.
        listCharacterHealth.Clear();
        this.shootController = shootController;
        this.skillData = skillData;
        timeOutEffect = 0.5f;
        // Layer 8 shooters give layer 14 and layer 11 shooters give layer 9. Other layers keep the
        // current one.
        if (shootController.gameObject.layer == 8)
        {
            this.gameObject.layer = 14;
            return;
        }
        if (shootController.gameObject.layer == 11)
        {
            this.gameObject.layer = 9;
            return;
        }
    }

    private void Update()
    {
        if (timeOutEffect > 0)
        {
            timeOutEffect -= Time.deltaTime;
        } else
        {
            SimplePool.Despawn(this.gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        OnObjectEnter(collision);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        OnObjectEnter(collision);
    }

    private void OnObjectEnter(Collider2D collision)
    {
        CharacterHealthController temp = collision.GetComponent<CharacterHealthController>();

        // Enter and stay both land here, so the list limits each character to one regen per
        // explosion.
        if (temp != null && !listCharacterHealth.Contains(temp))
        {
            Debug.Log("HEAL: " + temp.name);
            listCharacterHealth.Add(temp);
            RegenEffect regenEffect = SimplePool.Spawn<RegenEffect>(regenEffectPrefab);
            regenEffect.transform.parent = temp.CharacterController.RendersController.effectContainer;
            regenEffect.transform.localPosition = Vector3.zero;
            regenEffect.transform.localScale = Vector3.one;

            regenEffect.InitData(shootController, temp, skillData);
        }
    }
}
