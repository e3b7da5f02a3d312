using UnityEngine;

public interface IControlable
{
    void reactOnInput(PlayerInput playerInput);
}
