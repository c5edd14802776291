using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using UnityEngine;

/// <summary>
/// Helpers shared by the whole game: angle and velocity math for the XY plane (ships turn about
/// Z, angle 0 faces +X), lenient parsing, XmlNode attribute access, the serial hash the data
/// server also computes, and the server addresses. The saved-data classes are nested parts
/// (SharedCode.GameOptions.cs, .AddIns.cs, .PlayerInfo.cs, .LeaderBoardStats.cs).
/// </summary>
public static partial class SharedCode
{
	/// <summary>
	/// Identifies this game to the data server and on the support page.
	/// </summary>
	public static int mGameID = 1;

	/// <summary>
	/// Conditions for SetAttributeValue; None_AllowBlank always writes, blank values included.
	/// </summary>
	public enum SetAttributeCondition
	{
		None_AllowBlank
	}

	#region Server

	/// <summary>
	/// The data server's base address: environment variable SPACECOMMANDO_SERVER, read on each use,
	/// else this machine.
	/// </summary>
	static string ServerAddress
	{
		get
		{
			string server = Environment.GetEnvironmentVariable("SPACECOMMANDO_SERVER");
			return (string.IsNullOrEmpty(server) ? "http://127.0.0.1:8642" : server).TrimEnd('/');
		}
	}

	public static string TELLEREN_Data
	{
		get { return ServerAddress + "/data"; }
	}

	public static string TELLEREN_Support
	{
		get { return ServerAddress + "/support"; }
	}

	/// <summary>
	/// Lowercase hex SHA-256 of the UTF-8 bytes; the data server builds the same serial.
	/// </summary>
	public static string CreateSerial(string value)
	{
		using (SHA256 sha = SHA256.Create())
		{
			byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(value ?? string.Empty));
			StringBuilder serial = new StringBuilder(hash.Length * 2);
			foreach (byte b in hash)
				serial.Append(b.ToString("x2"));
			return serial.ToString();
		}
	}

	#endregion

	#region Parsing and Xml

	/// <summary>
	/// Empty or unreadable text gives 0.
	/// </summary>
	public static int ParseInt(this string value)
	{
		int result;
		return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
	}

	/// <summary>
	/// Empty or unreadable text gives 0.
	/// </summary>
	static float ParseFloat(string value)
	{
		float result;
		return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0f;
	}

	/// <summary>
	/// "true" (any case) or "1" is true; anything else is false.
	/// </summary>
	public static bool ParseBool(this string value)
	{
		return value != null && (value.Trim().Equals("true", StringComparison.OrdinalIgnoreCase) || value.Trim() == "1");
	}

	/// <summary>
	/// The attribute's text, or an empty string when the node has no such attribute.
	/// </summary>
	public static string GetAttributeValue(this XmlNode node, string name)
	{
		if (node.Attributes == null || node.Attributes[name] == null)
			return string.Empty;

		return node.Attributes[name].Value;
	}

	public static int GetAttributeValue_Int(this XmlNode node, string name)
	{
		return ParseInt(GetAttributeValue(node, name));
	}

	/// <summary>
	/// Writes the attribute, creating it when missing.
	/// </summary>
	public static void SetAttributeValue(this XmlNode node, string name, string value, SetAttributeCondition condition)
	{
		XmlAttribute attribute = node.Attributes[name];

		if (attribute == null)
		{
			attribute = node.OwnerDocument.CreateAttribute(name);
			node.Attributes.Append(attribute);
		}

		attribute.Value = value ?? string.Empty;
	}

	#endregion

	#region Angles

	public static float DegreesToRadians(float degrees)
	{
		return degrees * Mathf.Deg2Rad;
	}

	public static float RadiansToDegrees(float radians)
	{
		return radians * Mathf.Rad2Deg;
	}

	/// <summary>
	/// Brings any angle into 0..360, e.g. -30 gives 330 and 370 gives 10.
	/// </summary>
	public static float WrapDegrees(float degrees)
	{
		degrees %= 360f;
		return degrees < 0f ? degrees + 360f : degrees;
	}

	/// <summary>
	/// Turns the transform about Z toward the target at turnSpeed degrees per second.
	/// Returns the signed degrees still left to turn.
	/// </summary>
	public static float RotateZTowardsObject(Transform transform, Transform target, float turnSpeed)
	{
		return RotateZTowardsObject(transform, target, turnSpeed, Time.deltaTime);
	}

	/// <summary>
	/// As above over the given time step; e.g. 360 degrees per second over 1 second faces the
	/// target at once.
	/// </summary>
	public static float RotateZTowardsObject(Transform transform, Transform target, float turnSpeed, float deltaTime)
	{
		return RotateZToAngle(transform, RadiansToDegrees(CalculateAngleFromVelocity3D(target.position - transform.position)), turnSpeed * deltaTime);
	}

	/// <summary>
	/// Turns the transform about Z toward the direction at turnSpeed degrees per second.
	/// Returns the signed degrees still left to turn.
	/// </summary>
	public static float RotateZToDirection(Transform transform, Vector3 direction, float turnSpeed)
	{
		return RotateZToAngle(transform, RadiansToDegrees(CalculateAngleFromVelocity3D(direction)), turnSpeed * Time.deltaTime);
	}

	static float RotateZToAngle(Transform transform, float targetDegrees, float maxDegrees)
	{
		Vector3 angles = transform.eulerAngles;
		angles.z = Mathf.MoveTowardsAngle(angles.z, targetDegrees, maxDegrees);
		transform.eulerAngles = angles;

		return WrapDegrees(targetDegrees - angles.z + 180f) - 180f;
	}

	/// <summary>
	/// Roll of the device from its accelerometer reading, held in landscape: 90 lying flat, less
	/// when tilted up towards the player.
	/// </summary>
	public static float GetRollDegreesForInputAcceleration(Vector3 acceleration)
	{
		return RadiansToDegrees(Mathf.Atan2(-acceleration.z, -acceleration.x));
	}

	#endregion

	#region Velocities and positions

	/// <summary>
	/// Velocity of the given speed from origin toward target.
	/// </summary>
	public static Vector3 CalculateVelocity(Vector3 target, Vector3 origin, float speed)
	{
		return (target - origin).normalized * speed;
	}

	/// <summary>
	/// As CalculateVelocity, in the XY plane only.
	/// </summary>
	public static Vector3 CalculateVelocity2D(Vector3 target, Vector3 origin, float speed)
	{
		Vector3 direction = target - origin;
		direction.z = 0f;
		return direction.normalized * speed;
	}

	/// <summary>
	/// Unit velocity in the XY plane for an angle in radians; 0 is +X.
	/// </summary>
	public static Vector3 CalculateVelocity3DFromAngle(float radians)
	{
		return new Vector3(Mathf.Cos(radians), Mathf.Sin(radians), 0f);
	}

	/// <summary>
	/// Angle in radians of a velocity in the XY plane; +X is 0.
	/// </summary>
	public static float CalculateAngleFromVelocity3D(Vector3 velocity)
	{
		return Mathf.Atan2(velocity.y, velocity.x);
	}

	public static float CalculateDistance2D(Vector3 a, Vector3 b)
	{
		float x = a.x - b.x;
		float y = a.y - b.y;
		return Mathf.Sqrt(x * x + y * y);
	}

	/// <summary>
	/// Point on a circle in the XY plane; degrees run clockwise from the top, so 90 is right of
	/// the center and 270 left of it.
	/// </summary>
	public static Vector3 GetCircumferencePoints3(float radius, Vector3 center, float degrees)
	{
		float radians = DegreesToRadians(degrees);
		return new Vector3(center.x + radius * Mathf.Sin(radians), center.y + radius * Mathf.Cos(radians), center.z);
	}

	/// <summary>
	/// The offset turned about Z by degrees (counter-clockwise) and added to the origin.
	/// </summary>
	public static Vector2 CalculateOffsetDestinationFromOriginByRotation(Vector2 origin, Vector2 offset, float degrees)
	{
		Vector3 turned = RotateZ(new Vector3(offset.x, offset.y, 0f), degrees);
		return new Vector2(origin.x + turned.x, origin.y + turned.y);
	}

	/// <summary>
	/// Fills velocities (grown when too short) with count copies of velocity fanned about Z over
	/// spreadDegrees, centred on velocity. A full circle (360 or more) starts at velocity and
	/// spaces the shots evenly around it.
	/// </summary>
	public static void GetSpreadVelocities(Vector3 velocity, int count, float spreadDegrees, ref Vector3[] velocities)
	{
		if (velocities == null || velocities.Length < count)
			velocities = new Vector3[count];

		float start = 0f;
		float step = 0f;

		if (spreadDegrees >= 360f)
		{
			step = spreadDegrees / count;
		}
		else if (count > 1)
		{
			start = -spreadDegrees * 0.5f;
			step = spreadDegrees / (count - 1);
		}

		for (int i = 0; i < count; i++)
			velocities[i] = RotateZ(velocity, start + step * i);
	}

	/// <summary>
	/// Unit direction turned from the current velocity toward the target by at most turnSpeed
	/// degrees per second.
	/// </summary>
	public static Vector3 SeekDirectionForVelocityAndTurnSpeed(Vector3 velocity, Vector3 targetPosition, Vector3 position, float turnSpeed)
	{
		float targetDegrees = RadiansToDegrees(CalculateAngleFromVelocity3D(targetPosition - position));

		if (velocity.x == 0f && velocity.y == 0f)
			return CalculateVelocity3DFromAngle(DegreesToRadians(targetDegrees));

		float degrees = Mathf.MoveTowardsAngle(RadiansToDegrees(CalculateAngleFromVelocity3D(velocity)), targetDegrees, turnSpeed * Time.deltaTime);
		return CalculateVelocity3DFromAngle(DegreesToRadians(degrees));
	}

	static Vector3 RotateZ(Vector3 vector, float degrees)
	{
		float radians = DegreesToRadians(degrees);
		float cos = Mathf.Cos(radians);
		float sin = Mathf.Sin(radians);
		return new Vector3(vector.x * cos - vector.y * sin, vector.x * sin + vector.y * cos, vector.z);
	}

	#endregion
}
