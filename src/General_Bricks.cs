/*
 * Defines two enums whose first member, empty, is each one's default value.
 */
using UnityEngine;

public enum BlockTypes
{
    empty,
    standart,
    all
}

public enum BoardTypes
{
    empty,
    standart,
    start,
    impassable,
    necessary,
    end
}
