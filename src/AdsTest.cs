/*
 * Declares an empty component that adds no fields or behaviour to its object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class AdsTest : MonoBehaviour
{
}
