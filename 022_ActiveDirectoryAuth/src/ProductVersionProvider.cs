/*
 * Reports a fixed version of 1.0 and an empty string for the other IVersionProvider member.
 */
using System;
using m7PtxAxH3O98Jrwsbct;

namespace ActiveDirectoryAuth
{
    internal class ProductVersionProvider : IVersionProvider
    {
        string IVersionProvider.Jpu5HQB7tw3()
        {
            return string.Empty;
        }

        Version IVersionProvider.GetVersion()
        {
            return new Version(1, 0);
        }
    }
}
