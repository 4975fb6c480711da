/*
 * Point (layout sizes and map cells) is used by the controls without naming its namespace.
 */
global using Assets.Scripts.NGUIScripts.Helpers;
