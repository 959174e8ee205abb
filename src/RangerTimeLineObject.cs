/*
 * Timeline entry for a ranger that stores the starting animation and three flags: useLight,
 * UseRotation and ReversePlay. Each one is a serialized private field paired with a property whose
 * name differs only in casing, so both spellings refer to the same value. It adds no behaviour of
 * its own to the base TimeLineObject.
 */
using System;
using UnityEngine;

public class RangerTimeLineObject : ShootingEngine.TimeLineObject
{
    [SerializeField]
    private StartAnimTypes startAnimType;
    [SerializeField]
    private Boolean useLight;

    [SerializeField]
    private Boolean UseRotation;


    [SerializeField]
    private Boolean ReversePlay;



    public enum StartAnimTypes
    {
        None,
        Stand1,
        Stand3,
        Bress,
        Bress2,
        Bress3,
        Run,
    }

    public StartAnimTypes StartAnimType
    {
        get
        {
            return startAnimType;
        }

        set
        {
            startAnimType = value;
        }
    }

    public Boolean UseLight
    {
        get
        {
            return useLight;
        }

        set
        {
            useLight = value;
        }
    }


    public Boolean useRotation
    {
        get
        {
            return UseRotation;
        }

        set
        {
            UseRotation = value;
        }
    }

    public Boolean reversePlay
    {
        get
        {
            return ReversePlay;
        }

        set
        {
            ReversePlay = value;
        }
    }
}
