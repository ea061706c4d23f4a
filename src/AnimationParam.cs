/*
 * Declares AnimationParam, a class with no members.
 */
using UnityEngine;

public class AnimationParam  {

}
