/*
 * PlayerTwo is the CharController for Rewired player index 1. Its override fetches the player,
 * body, animator, sprite, child Light2D and the light's collider, records the starting light
 * radii, and then calls the base version.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class PlayerTwo : CharController
{    
    private void Awake()
    {
        playerID = 1;
    }

    public override void GetRequiredComponentsForPlayer()
    {
        player = InputController.Instance.GetPlayer(playerID);
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        spr = GetComponent<SpriteRenderer>();
        playerLight = gameObject.GetComponentInChildren<Light2D>();
        startingInnerRadius = innerRadius;
        startingOuterRadius = outerRadius;
        lightCollider = playerLight.gameObject.GetComponent<CircleCollider2D>();
        base.GetRequiredComponentsForPlayer();
    }


}
