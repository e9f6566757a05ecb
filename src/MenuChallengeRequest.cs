/*
 * Challenge request menu whose setter ignores the request and always returns true.
 */
using UnityEngine;

public class MenuChallengeRequest : Menu {

  public bool SetChallengeRequest(GameEngineChallengeRequest request) {
    return true;
  }

}
