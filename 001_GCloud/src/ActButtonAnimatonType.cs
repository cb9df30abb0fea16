/*
 * Internal enum of three states numbered 0 to 2, with Disable as the default.
 */
using UnityEngine;

enum ActButtonAnimatonType
{
    Disable,
    Show,
    Notice,
}
