/*
 * Empty component that declares no fields or behavior of its own.
 */
using UnityEngine;
using UnityEngine.Store;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class ProductsRequest : MonoBehaviour
{
}
