/*
 * Declares the parameterless handler type used by IPayService's InitializeEvent.
 */
using UnityEngine;
using GCloud.GCloudCore;

namespace GCloud
{
    public delegate void OnApolloPayInitHandle();
}
