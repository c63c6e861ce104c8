/*
 * Serializable data for one particle example: its text, a weapon-effect flag, the prefab, and
 * placement vectors.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ParticleExamples
{
    public string title;

    [TextArea]
    public string description;

    public bool isWeaponEffect = false;

    public GameObject particleSystemGO;

    public Vector3 particlePosition;

    public Vector3 particleRotation;

}
