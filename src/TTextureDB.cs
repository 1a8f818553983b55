/*
 * Keeps texture names in one static instance that survives scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class TTextureDB : MonoBehaviour {
    public static TTextureDB Instance;

    public List<string> atextures;
        
    // Use this for initialization
    void Awake () {
        // Each Awake overwrites Instance, so the copy that wakes last wins.
        Instance = this;
        DontDestroyOnLoad(this);
    }
}
