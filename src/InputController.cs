using System;
using Rewired;
using UnityEngine;

/// <summary>
/// Reads the Rewired players for the game's scripts. A plain class made on first use, so it needs no scene
/// object and no start order.
/// </summary>
public class InputController
{
    public static readonly InputController Instance = new InputController();

    public Player GetPlayer(int id)
    {
        return ReInput.players.GetPlayer(id);
    }

    /// <summary>
    /// Calls handler each time the action's button is pressed.
    /// </summary>
    public void OnButtonDown(Player player, string actionName, Action<InputActionEventData> handler)
    {
        player.AddInputEventDelegate(handler, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, actionName);
    }

    /// <summary>
    /// The left stick.
    /// </summary>
    public Vector2 GetAxis(Player player)
    {
        return new Vector2(player.GetAxis("MoveHorizontal"), player.GetAxis("MoveVertical"));
    }

    /// <summary>
    /// The right stick.
    /// </summary>
    public Vector2 GetRightAxis(Player player)
    {
        return new Vector2(player.GetAxis("AimHorizontal"), player.GetAxis("AimVertical"));
    }
}
