/*
 * A UI panel type that only declares its prefab path constant and has empty Start and Update
 * hooks.
 */
using UGui;
using UnityEngine;

public class ConnectPanel : BaseUiPanel
{
  public const string Name = "UGuiPrefabs/ConnectPanel";

  private void Start()
  {

  }

  private void Update()
  {

  }
}
