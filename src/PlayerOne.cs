/*
 * PlayerOne is the CharController for Rewired player index 0. Awake sets that index. The override
 * fetches the player, body, animator, sprite, child Light2D and the light's CircleCollider2D,
 * copies innerRadius and outerRadius as the starting radii, and then calls the base version.
 */
using UnityEngine;
using Rewired;
using TMPro;
using UnityEngine.Experimental.Rendering.Universal;

public class PlayerOne : CharController
{    
    private void Awake()
    {
        playerID = 0;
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
