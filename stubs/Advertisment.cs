// Stand-in of the ad service (ads are not rebuilt): it keeps only the perks that IAPManager turns on.
using UnityEngine;

public class Advertisment : MonoBehaviour
{
    public static Advertisment AD;

    public bool nointerstitialadv;
    public bool nobanner;

    void Awake()
    {
        AD = this;
    }
}
